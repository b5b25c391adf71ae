/*
 * Edits the basic settings of one text design object in a WPF panel built on DevExpress editors:
 * its name, whether it pastes fixed text or shows a variable, an optional print area with
 * alignment toggles, the border line type and thickness, and its font through the embedded
 * ctlSetFont control. Assigning MyData sets the DataContext, runs ShowInitial to refresh every
 * dependent display part, then hands the same object to ctlSetFont. Afterwards the base class
 * routes changes through OnDataPropertyChanged and OnDesignSettingsChanged, each of which re-runs
 * only the affected ShowUpdate step. Area size limits come from the printer's area and resolution
 * and swap axes when the text is rotated 90° or 270°. The m_bDataContextChanged flag holds back
 * "updated" notifications to the parent panel until the first display after a DataContext switch
 * has finished.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.Text
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// テキストパネルの基本設定
	/// </summary>
	public partial class SetBasic : PanelContentBase
	{
		#region 定数

		/// <summary>
		/// このクラス内定数
		/// </summary>
		private class Const
		{
			/// <summary>
			/// オブジェクト名
			/// </summary>
			internal struct ObjectName
			{
				/// <summary>オブジェクト名<para>長さ</para></summary>
				internal struct Length
				{
					/// <summary>オブジェクト名<para>長さ<para>最小</para></para></summary>
					internal const Int32 Min = 1;

					/// <summary>オブジェクト名<para>長さ<para>最大</para></para></summary>
					internal const Int32 Max = 128;
				} // struct
			} // struct

			/// <summary>
			/// 検証ツールチップ
			/// </summary>
			internal struct ValidateToolTip
			{
				/// <summary>オブジェクト名</summary>
				internal const String ObjectName = "ObjectName.ValidateToolTip";

				/// <summary>変数名</summary>
				internal const String VariableName = "VariableName.ValidateToolTip";

				/// <summary>貼付テキスト</summary>
				internal const String PasteText = "PasteText.ValidateToolTip";

				/// <summary>変数プレフィックス</summary>
				internal const String VariablePrefix = "VariablePrefix.ValidateToolTip";

				/// <summary>変数サフィックス</summary>
				internal const String VariableSuffix = "VariableSuffix.ValidateToolTip";

				/// <summary>エリア幅</summary>
				internal const String AreaSizeHeight = "AreaSizeHeight.ValidateToolTip";

				/// <summary>エリア長さ</summary>
				internal const String AreaSizeWidth = "AreaSizeWidth.ValidateToolTip";

				/// <summary>太さ</summary>
				internal const String BorderThickness = "BorderThickness.ValidateToolTip";
			} // struct

			/// <summary>
			/// メッセージ
			/// </summary>
			internal struct Message
			{
				/// <summary>
				/// Info: HasAreaDefinitionによる設定項目の初期化
				/// <para>テキスト:関連する設定項目の初期化 テキストオブジェクト名:{0}</para>
				/// </summary>
				internal struct HasAreaDefinitionWarn
				{
					/// <summary>
					/// Info: HasAreaDefinitionによる設定項目の初期化
					/// <para>テキスト:関連する設定項目の初期化 テキストオブジェクト名:{0}</para>
					/// </summary>
					internal const String RelativeSettingsText = "HasAreaDefinitionWarning.RelativeSettingsText";
				} // struct
			} // struct

			/// <summary>
			/// 説明
			/// </summary>
			internal struct Description
			{
				/// <summary>
				/// オブジェクト名
				/// </summary>
				internal struct ObjectName
				{
					/// <summary>タイトル</summary>
					internal const string Title = "ObjectName.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "ObjectName.DescriptionContent";
				}
				/// <summary>
				/// データ形式
				/// </summary>
				internal struct DataType
				{
					/// <summary>タイトル</summary>
					internal const string Title = "DataType.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "DataType.DescriptionContent";
				}
				/// <summary>
				/// 文字列編集・リテラル
				/// </summary>
				internal struct PasteText
				{
					/// <summary>タイトル</summary>
					internal const string Title = "PasteText.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "PasteText.DescriptionContent";
				}
				/// <summary>
				/// 文字列編集・変数名
				/// </summary>
				internal struct VariableName
				{
					/// <summary>タイトル</summary>
					internal const string Title = "VariableName.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "VariableName.DescriptionContent";
				}
				/// <summary>
				/// 文字列編集・変数プレフィックス
				/// </summary>
				internal struct VariablePrefix
				{
					/// <summary>タイトル</summary>
					internal const string Title = "VariablePrefix.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "VariablePrefix.DescriptionContent";
				}
				/// <summary>
				/// 文字列編集・変数サフィックス
				/// </summary>
				internal struct VariableSuffix
				{
					/// <summary>タイトル</summary>
					internal const string Title = "VariableSuffix.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "VariableSuffix.DescriptionContent";
				}
				/// <summary>
				/// エリア指定設定
				/// </summary>
				internal struct HasAreaDefinition
				{
					/// <summary>タイトル</summary>
					internal const string Title = "HasAreaDefinition.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "HasAreaDefinition.DescriptionContent";
				}
				/// <summary>
				/// エリア幅
				/// </summary>
				internal struct AreaSizeHeight
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AreaSizeHeight.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AreaSizeHeight.DescriptionContent";
				}
				/// <summary>
				/// エリア長さ
				/// </summary>
				internal struct AreaSizeWidth
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AreaSizeWidth.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AreaSizeWidth.DescriptionContent";
				}
				/// <summary>
				/// エリア上揃え
				/// </summary>
				internal struct AlignT
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignT.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignT.DescriptionContent";
				}
				/// <summary>
				/// エリア中央揃え
				/// </summary>
				internal struct AlignM
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignM.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignM.DescriptionContent";
				}
				/// <summary>
				/// エリア下揃え
				/// </summary>
				internal struct AlignB
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignB.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignB.DescriptionContent";
				}
				/// <summary>
				/// 垂直均等割付
				/// </summary>
				internal struct AlignV
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignV.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignV.DescriptionContent";
				}
				/// <summary>
				/// エリア左揃え
				/// </summary>
				internal struct AlignL
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignL.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignL.DescriptionContent";
				}
				/// <summary>
				/// エリア中央揃え
				/// </summary>
				internal struct AlignC
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignC.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignC.DescriptionContent";
				}
				/// <summary>
				/// エリア右揃え
				/// </summary>
				internal struct AlignR
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignR.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignR.DescriptionContent";
				}
				/// <summary>
				/// 両端揃え
				/// </summary>
				internal struct AlignJ2
				{
					/// <summary>タイトル</summary>
					internal const string Title = "AlignJ2.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "AlignJ2.DescriptionContent";
				}
				/// <summary>
				/// 文字制御
				/// </summary>
				internal struct CharControl
				{
					/// <summary>タイトル</summary>
					internal const string Title = "CharControl.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "CharControl.DescriptionContent";
				}
				/// <summary>
				/// 罫線タイプ
				/// </summary>
				internal struct BorderLineType
				{
					/// <summary>タイトル</summary>
					internal const string Title = "BorderLineType.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "BorderLineType.DescriptionContent";
				}
				/// <summary>
				/// 太さ
				/// </summary>
				internal struct BorderThickness
				{
					/// <summary>タイトル</summary>
					internal const string Title = "BorderThickness.DescriptionTitle";
					/// <summary>内容</summary>
					internal const string Content = "BorderThickness.DescriptionContent";
				}
			} // struct

			/// <summary>
			/// 単位ラベル
			/// </summary>
			internal struct LblUnit
			{
				/// <summary>LblUnit</summary>
				internal const String Content = "LblUnit.Content";
			} // struct
		} // class

		#endregion

		#region フィールド

		/// <summary>親</summary>
		private Panel m_oParentPanel;

		/// <summary>DataContext変更後の初回表示済み</summary>
		private bool m_bDataContextChanged;

		#endregion

		#region プロパティー定義

		/// <summary>DataType Items Property</summary>
		public static readonly DependencyProperty DataTypeItemsProperty = DependencyProperty.Register("DataTypeItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

		/// <summary>データ形式</summary>
		public List<ComboBoxEditItem> DataTypeItems
		{
			get
			{
				return (List<ComboBoxEditItem>)GetValue(DataTypeItemsProperty);
			}
			// Only the constructor assigns this, once, with one item per EnumDataType value; as a
			// dependency property the new list is visible to any WPF binding on it.
			private set
			{
				SetValue(DataTypeItemsProperty, value);
			}
		} // プロパティー

		/// <summary>CharControl Items Property</summary>
		public static readonly DependencyProperty CharControlItemsProperty = DependencyProperty.Register("CharControlItems", typeof(List<ComboBoxEditItem>), typeof(SetBasic));

		/// <summary>文字制御</summary>
		public List<ComboBoxEditItem> CharControlItems
		{
			get
			{
				return (List<ComboBoxEditItem>)GetValue(CharControlItemsProperty);
			}
			// Only the constructor assigns this, with one item per EnumCharControl value.
			private set
			{
				SetValue(CharControlItemsProperty, value);
			}
		} // プロパティー

		/// <summary>
		/// データ
		/// </summary>
		public TELRIVIA.MLV5.Common.Design.Data.Text MyData
		{
			get
			{
				// The `as` cast yields null when the DataContext is anything other than a Text
				// object, which is why nearly every method below starts with a MyData null check.
				return this.DataContext as TELRIVIA.MLV5.Common.Design.Data.Text;
			}
			set
			{
				// The DataContext must be set first, because ShowInitial and the font
				// initialisation below both read MyData back through the getter; reversing the
				// order would show the previous object's values.
				this.DataContext = value;

				ShowInitial();

				// ctlSetFont works on an array of design objects, so the single text object is
				// wrapped in a one-element ArrayOfDesignObject.
				ArrayOfDesignObject oArrayObj = new ArrayOfDesignObject();
				oArrayObj.Add(MyData);
				ctlSetFont.Initialize(oArrayObj, false);
			}
		} // プロパティー

		#endregion

		#region コンストラクター

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="oParentPanel">親</param>
		public SetBasic(Panel oParentPanel)
			: base(oParentPanel)
		{
			// The named XAML controls used below are only created by InitializeComponent, so the
			// event hookups must come after it.
			InitializeComponent();

			// 親
			m_oParentPanel = oParentPanel;

			// イベント追加
			spnAreaSizeHeight.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnAreaSizeHeight_OnValidate);
			// The spin edits raise their own OnValidate with the current Min/Max, so these
			// handlers are attached in code rather than through the standard validation event.
			spnAreaSizeWidth.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnAreaSizeWidth_OnValidate);
			spnBorderThickness.OnValidate += new CoordinateSpinEdit.ValidateEventHandler(spnBorderThickness_OnValidate);

			// フォント設定：説明
			ctlSetFont.OnShowDescription += new SetFont.onShowEventHandler(PanelBase_OnShowDescription);
			// Font-control descriptions are forwarded to this panel's description area, the same
			// one used by UIElement_IsKeyboardFocusWithinChanged.
			ctlSetFont.OnClearDescription += new SetFont.onClearEventHandler(PanelBase_OnClearDescription);
			// A font change can switch the font type to one that forbids an area definition, so
			// ShowUpdateAreaDefinition is re-run after every font update.
			ctlSetFont.OnUpdatedFontSettings += this.ctlSetFont_OnUpdatedFontSettings;

			// データ形式
			DataTypeItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDataType));

			// 文字制御
			CharControlItems = TELRIVIA.MLV5.Common.Design.DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumCharControl));
		} // コンストラクタ

		#endregion

		#region 継承メソッド

		/// <summary>
		/// フォーカス設定
		/// </summary>
		public override void SetFocus()
		{
			this.txtObjectName.Focus();
		}

		/// <summary>
		/// ユーザー設定変更
		/// </summary>
		/// <param name="sPropertyName">変更プロパティ名</param>
		public override void OnDesignSettingsChanged(string sPropertyName)
		{
			// A null property name stands for "everything changed", so both the printer ranges and
			// the unit labels are refreshed; a named property refreshes only its own part.
			switch (sPropertyName)
			{
				case null:
					ShowUpdatePrinter();
					ShowUpdateUnit();
					break;
				// A new printer model or dots-per-mm value changes the size limits, so only the
				// ranges are recalculated.
				case nameof(Manager.Design.Settings.PrinterModel):
				case nameof(Manager.Design.Settings.PrinterDpm):
					ShowUpdatePrinter();
					break;
				// A unit change only relabels and re-units the spin edits; the stored dot values
				// are untouched.
				case nameof(Manager.Design.CoordinateUnit):
					ShowUpdateUnit();
					break;
			}
		} // methodOnDesignSettingsChanged

		/// <summary>
		/// プロパティ変更
		/// </summary>
		/// <param name="sPropertyName">変更プロパティ名</param>
		public override void OnDataPropertyChanged(string sPropertyName)
		{
			switch (sPropertyName)
			{
				// The grouping data is renamed from the previous name to the new one, and the new
				// name is then kept as BeforeObjectName for the next rename; for example "Text1"
				// renamed to "Text2" passes ("Text1", "Text2").
				case nameof(DesignObject.Name):
					Manager.Design.UpdateGroupingObjectName(BeforeObjectName, MyData.Name);
					BeforeObjectName = MyData.Name;
					break;
				case nameof(MyData.DataType):
					// Switching to fixed text clears the variable selection by resetting its
					// number to 0, if a variable number exists, before the visible section is
					// swapped.
					if (MyData.DataType == TELRIVIA.MLV5.Common.Design.EnumDataType.Paste)
					{
						if (MyData.VariableNumber != null)
						{
							MyData.VariableNumber.Number = 0;
						}
					}
					ShowUpdateDataType();
					break;
				// Some font types disallow an area definition, so a font type change re-evaluates
				// the checkbox and the area section.
				case nameof(MyData.FontType):
					ShowUpdateAreaDefinition();
					break;
				// Only the thickness editor's enabled state depends on the border line type.
				case nameof(TELRIVIA.MLV5.Common.Design.Data.Text.BorderLineType):
					ShowUpdateBorderLineType();
					break;
				// A new area size can change the maximum border thickness and must be clamped to
				// the current limits.
				case nameof(TELRIVIA.MLV5.Common.Design.Data.Text.AreaSizeHeight):
				case nameof(TELRIVIA.MLV5.Common.Design.Data.Text.AreaSizeWidth):
					ShowUpdateAreaSize();
					break;
				// The font control keeps its own data context; it is told to re-read the target
				// data when the area shape changes, and nothing happens if that context is not a
				// SetFontDataContext.
				case nameof(TELRIVIA.MLV5.Common.Design.Data.Text.AreaShapeWidth):
				case nameof(TELRIVIA.MLV5.Common.Design.Data.Text.AreaShapeHeight):
					var oDataContext = ctlSetFont.DataContext as SetFontDataContext;
					if (oDataContext != null)
					{
						oDataContext.UpdateTargetData();
					}
					break;
				// Rotation swaps which printer dimension limits height and width, but this only
				// matters while an area is defined.
				case nameof(MyData.Rotation):
					if (MyData.HasAreaDefinition)
					{
						// プリンタ情報取得
						ShowUpdatePrinter();
					}
					break;
			}
		}

		#endregion

		#region 初回表示

		/// <summary>
		/// データ初回表示
		/// </summary>
		private void ShowInitial()
		{
			// ShowInitial runs from the MyData setter, which can happen before the control is
			// initialised; in that case it returns early, yet the finally block still sets
			// m_bDataContextChanged.
			try
			{
				if (IsInitialized == false)
				{
					return;
				}

				// 説明表示
				m_oParentPanel.ShowDescription();

				// オブジェクト
				BeforeObjectName = MyData.Name;

				//プリンタ情報取得
				ShowUpdatePrinter();

				// 単位
				ShowUpdateUnit();

				// データ形式
				ShowUpdateDataType();

				// エリア指定
				ShowUpdateAreaDefinition();

				// 罫線タイプ
				ShowUpdateBorderLineType();

				//パネル初期値登録
				ShowUpdateAreaSize();
			}
			catch (Exception oException)
			{
				// Errors during the first display are reported through HandleException instead of
				// escaping the DataContext assignment.
				HandleException(oException, false);
			}
			finally
			{
				// From here on, SetBasic_Updated forwards changes to the parent panel again.
				m_bDataContextChanged = true;
			}
		} // methodInitial

		#endregion

		#region 再表示

		/// <summary>
		/// プリンタ情報更新
		/// </summary>
		private void ShowUpdatePrinter()
		{
			// Minimum sizes are in printer dots: an area side must be at least 2 dots and a border
			// at least 1 dot.
			int minDot = 2;
			int minDotB = 1;
			try
			{
				if (IsInitialized == false)
				{
					return;
				}

				//プリンタ情報取得
				PrinterInfo oPrinterInfo = Manager.Design.PrinterInfo;
				// Without printer information there are no limits to apply, so the current ranges
				// stay as they were.
				if (oPrinterInfo == null)
				{
					return;
				}

				// 単位取得
				EnumCoordinateUnit oCoordinateUnit = Manager.Design.CoordinateUnit;
				if (MyData == null)
				{
					return;
				}

				decimal maxHeight;
				decimal maxWidth;
				// Example: a printer area of Width 800 and Height 1200 gives maxHeight 800 and
				// maxWidth 1200 at 90° or 270°, and maxHeight 1200 and maxWidth 800 at 0°, 180° or
				// any other value.
				switch (MyData.Rotation)
				{
					// 90°、270°回転時
					case EnumRotation.Rotation90:
					case EnumRotation.Rotation270:
						// 最大値Height＝プリンタ設定値Width
						maxHeight = oPrinterInfo.Area.Width;
						// 最大値Width＝プリンタ設定値Height
						maxWidth = oPrinterInfo.Area.Height;
						break;
					// 0°、180°回転時
					case EnumRotation.Rotation0:
					default:
						// 最大値Height＝プリンタ設定値Height
						maxHeight = oPrinterInfo.Area.Height;
						// 最大値Width＝プリンタ設定値Width
						maxWidth = oPrinterInfo.Area.Width;
						break;
				}

				// SetDotRange receives the printer's dots-per-mm value, so the spin edits can show
				// the dot limits in the current coordinate unit.
				spnAreaSizeHeight.SetDotRange(oCoordinateUnit, oPrinterInfo.Device.Dpm, minDot, maxHeight);
				spnAreaSizeWidth.SetDotRange(oCoordinateUnit, oPrinterInfo.Device.Dpm, minDot, maxWidth);

				// Runs after both ranges are set, so the data object receives the new maxima and
				// any size now too large is cut back to them.
				UpdateMaxAreaSize();

				// The thickness limit comes from the data object itself rather than from the
				// printer area.
				spnBorderThickness.SetDotRange(oCoordinateUnit, oPrinterInfo.Device.Dpm, minDotB, MyData.BorderThicknessMax);
			}
			catch (Exception oException)
			{
				// Failures here are passed to HandleException together with whether keyboard focus
				// is currently inside this panel.
				HandleException(oException, IsKeyboardFocusWithin);
			}
		} // methodShowUpdatePrinter

		/// <summary>
		/// レイアウト初期値登録
		/// </summary>
		private void ShowUpdateUnit()
		{
			// init
			try
			{
				if (IsInitialized == false)
				{
					return;
				}

				// Group Title
				this.grpAreaSize.Header = this.GetString("GrpAutoAreaUnit.Header", Manager.Design.CoordinateUnitString);
				this.lblStrokeThicknessUnit.Content = this.GetString(Const.LblUnit.Content, Manager.Design.CoordinateUnitString);

				// 単位
				var oCoordinateUnit = Manager.Design.CoordinateUnit;
				// Each spin edit shows its value in this unit.
				spnAreaSizeHeight.CoordinateUnit = oCoordinateUnit;
				spnAreaSizeWidth.CoordinateUnit = oCoordinateUnit;
				spnBorderThickness.CoordinateUnit = oCoordinateUnit;
			}
			catch (Exception oException)
			{
				HandleException(oException, false);
			}
		} // methodShowUpdateUnit

		/// <summary>
		/// データ形式の表示変更
		/// </summary>
		private void ShowUpdateDataType()
		{
			// Only called after MyData is set, but the data can be absent when the DataContext is
			// not a Text object.
			if (MyData == null)
			{
				return;
			}

			// Only Paste and Variable change the visible section. Any other value leaves both
			// grids as they were.
			switch (MyData.DataType)
			{
				case EnumDataType.Paste:
					this.grdPaste.Visibility = Visibility.Visible;
					this.grdVariable.Visibility = Visibility.Collapsed;
					break;
				case EnumDataType.Variable:
					this.grdPaste.Visibility = Visibility.Collapsed;
					this.grdVariable.Visibility = Visibility.Visible;
					break;
			}
		} // methodShowUpdateDataType

		/// <summary>
		/// エリア指定の表示更新
		/// </summary>
		private void ShowUpdateAreaDefinition()
		{
			if (MyData == null)
			{
				return;
			}

			// 可変QRコードの場合
			if (MyData.FontType == EnumFontType.MLFontVariableQRCode || MyData.FontType == EnumFontType.MLFontVariableSSCC128)
			{
				// These two font types cannot use an area, so the flag is cleared in the data
				// itself and the checkbox is locked; the alignment toggles keep whatever enabled
				// state they had before.
				MyData.HasAreaDefinition = false;
				this.chkHasAreaDefinition.IsEnabled = false;
			}
			else
			{
				// Whether the vertical-distribution and justify toggles are usable depends on the
				// target device type as well as on the text data.
				var oDeviceType = Manager.Design.Settings.DeviceType;
				// グリフ縦横配置のサポート有無
				bool bIsEnabelAlignGlyphSettings = MyData.IsEnabaleAlignGlyphSettings(oDeviceType);

				// 活性制御
				this.chkHasAreaDefinition.IsEnabled = true;
				tglAlignV.IsEnabled = bIsEnabelAlignGlyphSettings;  // 均等割付
				tglAlignJ2.IsEnabled = bIsEnabelAlignGlyphSettings; // 両端
			}
			// 表示制御
			if (MyData.HasAreaDefinition)
			{
				// Visibility follows the data flag, which includes the value just forced to false
				// above for the two locked font types.
				this.grdAreaDefinition.Visibility = Visibility.Visible;
			}
			else
			{
				this.grdAreaDefinition.Visibility = Visibility.Collapsed;
			}
		} // methodShowUpdateAreaDefinition

		/// <summary>
		/// エリア指定の表示更新
		/// </summary>
		private void SetVisibleAreaDefinition(bool bEnable)
		{
			// Only the visibility changes here; the HasAreaDefinition value itself comes from the
			// checkbox binding.
			this.grdAreaDefinition.Visibility = bEnable ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// 罫線タイプによる太さの表示更新
		/// </summary>
		private void ShowUpdateBorderLineType()
		{
			if (MyData == null)
			{
				return;
			}

			// With no border line there is nothing to size, so the thickness editor is disabled
			// while keeping its value.
			if (MyData.BorderLineType == EnumBorderLineType.None)
			{
				this.spnBorderThickness.IsEnabled = false;
			}
			else
			{
				this.spnBorderThickness.IsEnabled = true;
			}
		} // methodShowUpdateBorderLineType

		/// <summary>
		/// プロパティ変更に伴う表示更新
		/// </summary>
		private void ShowUpdateAreaSize()
		{
			if (MyData == null)
			{
				return;
			}

			// The thickness maximum depends on the current data, for example on the area size, so
			// it is re-read whenever the area size changes.
			spnBorderThickness.DotMaxValue = MyData.BorderThicknessMax;

			// The area maxima are not recalculated from the printer here; only the data is brought
			// in line with the spin edits' current limits.
			UpdateMaxAreaSize();
		} // methodShowUpdateAreaSize

		/// <summary>
		/// Styleの最大サイズ更新
		/// </summary>
		private void UpdateMaxAreaSize()
		{
			if (MyData == null)
			{
				return;
			}

			// The spin edits' limits are copied into the data object, truncated to whole dots by
			// the int cast.
			MyData.MaxAreaSizeHeight = (int)spnAreaSizeHeight.DotMaxValue;
			MyData.MaxAreaSizeWidth = (int)spnAreaSizeWidth.DotMaxValue;

			// Styleの最大値よりも現在値が大きい場合
			if (spnAreaSizeHeight.DotValue > (int)spnAreaSizeHeight.DotMaxValue)
			{
				MyData.AreaSizeHeight = (int)spnAreaSizeHeight.DotMaxValue;
			}
			if (spnAreaSizeWidth.DotValue > (int)spnAreaSizeWidth.DotMaxValue)
			{
				MyData.AreaSizeWidth = (int)spnAreaSizeWidth.DotMaxValue;
			}
		} // methodUpdateMaxAreaSize

		#endregion

		#region イベント処理

		/// <summary>
		/// 更新前
		/// </summary>
		private void SetBasicUpdating()
		{
			// Notifications are sent to the parent panel only after the control has loaded, so
			// changes made while building the view are not reported.
			if (IsLoaded)
			{
				m_oParentPanel.UpdatingData();
			}
		} // methodSetBasicUpdating

		/// <summary>
		/// 更新後
		/// </summary>
		private void SetBasicUpdated()
		{
			if (IsLoaded)
			{
				m_oParentPanel.UpdatedData();
			}
		} // methodSetBasicUpdated

		/// <summary>
		/// 設定値の更新前
		/// </summary>
		private void SetBasic_Updating(object sender, EventArgs e)
		{
			// Event form of SetBasicUpdating, with the same IsLoaded gate.
			if (IsLoaded)
			{
				m_oParentPanel.UpdatingData();
			}
		} // Event SetBasic_Updating

		/// <summary>
		/// 設定値の更新後
		/// </summary>
		private void SetBasic_Updated(object sender, EventArgs e)
		{
			// Unlike the "updating" side, this also waits for m_bDataContextChanged, so changes
			// made between a DataContext switch and the end of ShowInitial are not reported as
			// edits.
			if (IsLoaded && m_bDataContextChanged)
			{
				//Validateでのテキスト変更
				m_oParentPanel.UpdatedData();
			}
		} // Event SetBasic_Updated

		/// <summary>
		/// Panelカテゴリ、データ種別に合わせてDataContext切り替え
		/// </summary>
		private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Cleared on every DataContext switch; ShowInitial sets it again when it finishes.
			m_bDataContextChanged = false;
		} // methodDataContextChanged

		/// <summary>
		/// フォント更新後
		/// </summary>
		private void ctlSetFont_OnUpdatedFontSettings(object sender, EventArgs e)
		{
			// エリア指定設定の表示更新呼び出し
			ShowUpdateAreaDefinition();
		}

		#region オブジェクト名

		/// <summary>
		/// オブジェクト名の検証
		/// </summary>
		private void txtObjectName_Validate(object sender, ValidationEventArgs e)
		{
			// The checks run in this order: length 1 to 128, reserved-name check, then a duplicate
			// check that is skipped when the name is unchanged. The first failure sets a critical
			// error and stops.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateString(oReference, false,
						Const.ObjectName.Length.Min, Const.ObjectName.Length.Max, EnumValidateType.None,
						GetString(Const.ValidateToolTip.ObjectName), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}
					// Marked valid after the format check so that the later returns only need to
					// set errors.
					e.IsValid = true;

					// 予約語チェック
					if (Manager.Design.IsSpaceObjectName(e.Value.ToString(), out sMessage))
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					// 前回と同じ設定値だったら、存在チェックをしない
					if (!string.IsNullOrEmpty(MyData.Name) && MyData.Name.Equals(e.Value.ToString()))
					{
						// Example: re-entering the current name "Text1" is accepted without a
						// lookup, because otherwise the object would be reported as a duplicate of
						// itself.
						e.IsValid = true;
						return;
					}

					// オブジェクト名重複チェック
					if (Manager.Design.IsExistsObjectName(e.Value.ToString(), out sMessage) == EnumExistsResult.Exist)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					e.IsValid = true;
				}
				catch (Exception oException)
				{
					// Errors thrown by the checks are handled without setting e.IsValid, so the
					// editor keeps its previous validity.
					HandleException(oException);
				}
			}
		} // Event txtObjectName_Validate

		#endregion

		#region データ形式

		/// <summary>
		/// バインドしたデータをGUI表示に反映後発生
		/// intで受け渡しするとパフォーマンスが落ちるのでenumで受け渡し
		/// </summary>
		private void drpDataType_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
		{
			// Runs after the combo box writes its value to the data. Only a switch to Paste is
			// recorded as a design change, using the parent's undo buffer item.
			ComboBoxEditEx item = e.TargetObject as ComboBoxEditEx;
			if (item != null)
			{
				var oBuffering = m_oParentPanel.DesignUndoBufferInfo;
				if (item.SelectedValue.Equals(EnumDataType.Paste))
				{
					Manager.Input.DesignChanged(oBuffering.BufferItem);
				}
			}
		} // Event drpDataType_SourceUpdated

		#endregion

		#region 変数名

		/// <summary>
		/// 変数選択ボタン
		/// </summary>
		private void bteVariableName_DefaultButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			if (MyData == null)
			{
				return;
			}

			// UpdatingData returns the undo entry that is registered at the end; it is taken
			// before the dialog opens so the change can be recorded against the state before the
			// selection.
			var oDesignEntryDataBase = m_oParentPanel.UpdatingData();

			{
				TELRIVIA.MLV5.Common.Variable.Data.SelectVariableItem oSelectItem;
				// The dialog opens with the current reference and number preselected.
				var oSelectReference = Manager.Variable.GetSelectVariableReferrence(MyData.VariableReference, MyData.VariableNumber);

				// 変数選択ダイアログ
				if (Manager.Variable.SelectVariable(
					oSelectReference,
					MyData.VariableNumber,
					this,
					out oSelectItem,
					Variable.EnumVariableAddType.All) != EnumResult.OK)
				{
					// If the dialog is closed without OK, the method returns before Regist, so
					// nothing is registered.
					return;
				}
				if (oSelectItem == null)
				{
					// A null selection is treated the same as a cancelled dialog.
					return;
				}

				// 変更ありの場合
				if (MyData.VariableName.Equals(oSelectItem.VariableItem.Number) == false
					|| MyData.VariableReference.Equals(oSelectItem.VariableReference) == false)
				{
					// 画面値の設定
					MyData.VariableNumber = oSelectItem.VariableItem.Number;
					// Both parts of the selection are written before DesignChanged so that the
					// recorded change holds the complete new variable.
					MyData.VariableReference = oSelectItem.VariableReference;

					// データ変更
					Manager.Input.DesignChanged(oDesignEntryDataBase.BufferItem);
				}
				//Regist
				oDesignEntryDataBase.Regist();
			}
		} // Event bteVariableName_DefaultButtonClick

		#endregion

		#region 貼付テキスト

		/// <summary>
		/// 貼付テキストの検証
		/// </summary>
		private void txtPasteText_Validate(object sender, ValidationEventArgs e)
		{
			// Fixed text may be empty (EmptyOK is accepted) and may be up to 9999 characters long.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateString(oReference, true,
						null, 9999,
						EnumValidateType.None, GetString(Const.ValidateToolTip.PasteText), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK
						&& eValidateResult != EnumValidateResult.EmptyOK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					// Reached only when the result is OK or EmptyOK.
					e.IsValid = true;
				}
				catch (Exception oException)
				{
					HandleException(oException);
				}
			}
		} // Event txtPasteText_Validate

		#endregion

		#region 変数プレフィックス

		/// <summary>
		/// 変数プレフィックスの検証
		/// </summary>
		private void txtVariablePrefix_Validate(object sender, ValidationEventArgs e)
		{
			// The prefix is optional: an empty value passes, and the limit is 1024 characters.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateString(oReference, true,
						null, 1024,
						EnumValidateType.None, GetString(Const.ValidateToolTip.VariablePrefix), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK
						&& eValidateResult != EnumValidateResult.EmptyOK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

						return;
					}

					e.IsValid = true;
				}
				catch (Exception oException)
				{
					HandleException(oException);
				}
			}
		} // Event txtVariablePrefix_Validate

		#endregion

		#region 変数サフィックス

		/// <summary>
		/// 変数サフィックスの検証
		/// </summary>
		private void txtVariableSuffix_Validate(object sender, ValidationEventArgs e)
		{
			// Same rules as the prefix: empty is allowed and at most 1024 characters.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateString(oReference, true,
						null, 1024,
						EnumValidateType.None, GetString(Const.ValidateToolTip.VariableSuffix), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK
						&& eValidateResult != EnumValidateResult.EmptyOK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					e.IsValid = true;
				}
				catch (Exception oException)
				{
					HandleException(oException);
				}
			}
		} // Event txtVariableSuffix_Validate

		#endregion

		#region エリア指定

		/// <summary>
		/// エリア指定のチェック時
		/// </summary>
		private void chkHasAreaDefinition_Checked(object sender, RoutedEventArgs e)
		{
			// Objects placed under this text are checked only on variable labels; on other sheets
			// the area is enabled straight away.
			if (MLDesign.Manager.File.MLFile.DesignSettings.SheetSettings.IsVariableLabel)
			{
				// Collects the front-side design objects that lie beneath this text object, found
				// by its name.
				var oDesignObjects = MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(MyData.Name);
				// The warning appears only when at least one object lies underneath; with none,
				// the area is enabled without asking.
				if (oDesignObjects.Count > 0)
				{
					// テキストの下に配置されているオブジェクトがある場合
					if ((MessageBoxBase.ShowWarnningLevelMessage(
							string.Format(GetString(Const.Message.HasAreaDefinitionWarn.RelativeSettingsText), MyData.Name),
							MessageBoxButton.OKCancel,
							Caption: "#AppName#") == MessageBoxResult.OK))
					{
						// 以降の処理は、テキストの下に配置されているオブジェクトを考慮
						foreach (var designObject in oDesignObjects)
						{
							// 関連（かつ特有な）設定の初期化
							designObject.InitRelativeSettings();
						}

						// Y座標を更新する
						MyData?.UpdateY();
					}
					else // キャンセル
					{
						// 設定失敗により、チェックをオフにする
						chkHasAreaDefinition.IsChecked = false;
						// Setting IsChecked to false raises the checkbox's Unchecked event, which
						// collapses the area section, so the ranges below are not applied.
						return;
					}
				}
			}

            //エリア指定
            SetVisibleAreaDefinition(true);
			// プリンタ情報取得
			ShowUpdatePrinter();
			//設定値を更新する
			var oBindingExpression = this.spnBorderThickness.GetBindingExpression(CoordinateSpinEdit.DotValueProperty);
			// UpdateTarget re-reads the thickness from the data source into the spin edit; a
			// missing binding is skipped.
			oBindingExpression?.UpdateTarget();
		} // Event chkHasAreaDefinition_Checked

		/// <summary>
		/// エリア指定のチェック外時
		/// </summary>
		private void chkHasAreaDefinition_Unchecked(object sender, RoutedEventArgs e)
		{
			// Only the section is hidden; the area values stay in the data for when it is turned
			// on again.
			SetVisibleAreaDefinition(false);
		} // Event chkHasAreaDefinition_Unchecked

		#region エリア幅

		/// <summary>
		/// エリア幅の検証
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="Min">検証エリア幅・最小Size</param>
		/// <param name="Max">検証エリア幅・最大Size</param>
		private void spnAreaSizeHeight_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Min and Max come from the spin edit's current dot range and arrive as objects, so
			// they are converted to decimal. Example: with a range of 2 to 800, 950 and 1 are
			// rejected and 400 passes.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					// The value is checked only against the Min/Max range; no further limits are
					// passed to ValidateNumber.
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateNumber(oReference,
						null, null,
						Convert.ToDecimal(Min), Convert.ToDecimal(Max),
						GetString(Const.ValidateToolTip.AreaSizeHeight), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					e.IsValid = true;
				}
				catch (Exception oException)
				{
					HandleException(oException);
				}
			}
		} // Event spnAreaSizeHeight_OnValidate

		/// <summary>
		/// エリア長さの検証
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="Min">検証エリア長さ・最小Size</param>
		/// <param name="Max">検証エリア長さ・最大Size</param>
		private void spnAreaSizeWidth_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// Same range check as for the height, using the width's own range and tooltip text.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateNumber(oReference,
						null, null,
						Convert.ToDecimal(Min), Convert.ToDecimal(Max),
						GetString(Const.ValidateToolTip.AreaSizeWidth), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);

						return;
					}

					// A value inside the range clears any earlier error on the editor.
					e.IsValid = true;
				}
				catch (Exception oException)
				{
					HandleException(oException);
				}
			}
		} // Event spnAreaSizeWidth_OnValidate

		#endregion

		#endregion

		#region 太さ

		/// <summary>
		/// 太さの検証
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="Min">検証太さ・最小Size</param>
		/// <param name="Max">検証太さ・最大Size</param>
		private void spnBorderThickness_OnValidate(object sender, ValidationEventArgs e, object Min, object Max)
		{
			// The range comes from SetDotRange: at least 1 dot and at most
			// MyData.BorderThicknessMax.
			if (MyData == null)
			{
				return;
			}

			// フォーカス所持中
			if (IsKeyboardFocusWithin)
			{
				try
				{
					string sMessage;
					var oReference = e.Value;
					// 検証
					var eValidateResult = LibUI.ValidateNumber(oReference,
						null, null,
						Convert.ToDecimal(Min), Convert.ToDecimal(Max),
						GetString(Const.ValidateToolTip.BorderThickness), out sMessage);

					// 入力不可の場合
					if (eValidateResult != EnumValidateResult.OK)
					{
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical);
						return;
					}

					e.IsValid = true;
				}
				catch (Exception oException)
				{
					// Exceptions are handled without changing e.IsValid.
					HandleException(oException);
				}
			}
		} // Event spnBorderThickness_OnValidate

		#endregion

		#region 説明

		/// <summary>
		/// 説明を消す
		/// </summary>
		private void PanelBase_OnClearDescription()
		{
			// With no arguments, the parent's ShowDescription clears the description area.
			m_oParentPanel.ShowDescription();
		} // methodPanelBase_OnClearDescription

		/// <summary>
		/// 説明を表示
		/// </summary>
		private void PanelBase_OnShowDescription(string sTitle, string sDescription)
		{
			// Font-control descriptions are shown through the same ShowDescription used for this
			// panel's own controls.
			ShowDescription(sTitle, sDescription);
		} // methodPanelBase_OnShowDescription

		/// <summary>
		/// フォーカス変更時
		/// </summary>
		private void UIElement_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// コントロール取得
			if ((bool)e.NewValue)
			{
				if (sender == txtObjectName)
				{
					ShowDescription(Const.Description.ObjectName.Title, Const.Description.ObjectName.Content);
				}
				else if (sender == drpDataType)
				{
					ShowDescription(Const.Description.DataType.Title, Const.Description.DataType.Content);
				}
				else if (sender == txtPasteText)
				{
					ShowDescription(Const.Description.PasteText.Title, Const.Description.PasteText.Content);
				}
				else if (sender == bteVariableName)
				{
					ShowDescription(Const.Description.VariableName.Title, Const.Description.VariableName.Content);
				}
				else if (sender == txtVariablePrefix)
				{
					ShowDescription(Const.Description.VariablePrefix.Title, Const.Description.VariablePrefix.Content);
				}
				else if (sender == txtVariableSuffix)
				{
					ShowDescription(Const.Description.VariableSuffix.Title, Const.Description.VariableSuffix.Content);
				}
				else if (sender == chkHasAreaDefinition)
				{
					ShowDescription(Const.Description.HasAreaDefinition.Title, Const.Description.HasAreaDefinition.Content);
				}
				else if (sender == spnAreaSizeHeight)
				{
					ShowDescription(Const.Description.AreaSizeHeight.Title, Const.Description.AreaSizeHeight.Content);
				}
				else if (sender == spnAreaSizeWidth)
				{
					ShowDescription(Const.Description.AreaSizeWidth.Title, Const.Description.AreaSizeWidth.Content);
				}
				else if (sender == this.tglAlignT)
				{
					ShowDescription(Const.Description.AlignT.Title, Const.Description.AlignT.Content);
				}
				else if (sender == this.tglAlignM)
				{
					ShowDescription(Const.Description.AlignM.Title, Const.Description.AlignM.Content);
				}
				else if (sender == this.tglAlignB)
				{
					ShowDescription(Const.Description.AlignB.Title, Const.Description.AlignB.Content);
				}
				else if (sender == this.tglAlignV)
				{
					ShowDescription(Const.Description.AlignV.Title, Const.Description.AlignV.Content);
				}
				else if (sender == this.tglAlignL)
				{
					ShowDescription(Const.Description.AlignL.Title, Const.Description.AlignL.Content);
				}
				else if (sender == this.tglAlignC)
				{
					ShowDescription(Const.Description.AlignC.Title, Const.Description.AlignC.Content);
				}
				else if (sender == this.tglAlignR)
				{
					ShowDescription(Const.Description.AlignR.Title, Const.Description.AlignR.Content);
				}
				else if (sender == this.tglAlignJ2)
				{
					ShowDescription(Const.Description.AlignJ2.Title, Const.Description.AlignJ2.Content);
				}
				else if (sender == drpCharControl)
				{
					ShowDescription(Const.Description.CharControl.Title, Const.Description.CharControl.Content);
				}
				else if (sender == drpBorderLineType)
				{
					ShowDescription(Const.Description.BorderLineType.Title, Const.Description.BorderLineType.Content);
				}
				else if (sender == spnBorderThickness)
				{
					ShowDescription(Const.Description.BorderThickness.Title, Const.Description.BorderThickness.Content);
				}
			}
			else
			{
				//クリア
				m_oParentPanel.ShowDescription();
			}
		} // methodUIElement_IsKeyboardFocusWithinChanged

		#endregion

		#endregion
	} // class
} // namespace
