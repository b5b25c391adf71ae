#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.Dialog;

#endregion Using

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View
{
	using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;
	using Library = TELRIVIA.MLV5.Common.Variable.Library;
	using Manager = TELRIVIA.MLV5.PrinterConvert.Manager;
	using Printer = TELRIVIA.MLV5.Common.Printer.Printer;
	using EnumStatus = TELRIVIA.MLV5.Common.App.EnumStatus;

	/// <summary>
	/// プリンター変換の VisualModel
	/// </summary>
	public partial class PrinterConvertViewModel : ConvertBase
	{
		#region プロパティ

		#region 依存関係プロパティ

		#region コマンド

		/// <summary>
		/// コンバートオプションコマンドプロパティ
		/// </summary>
		public static readonly DependencyProperty ConvertSettingsProperty = DependencyProperty.Register(
			"ConvertSettingsCommand", typeof(RibbonCommand), typeof(PrinterConvertViewModel));

		/// <summary>アプリケーションメニューのプロパティ</summary>
		public RibbonCommand ConvertSettingsCommand
		{
			get
			{
				// The dependency property was registered under the name ConvertSettingsCommand,
				// the same name as this wrapper, so a binding by that name reaches the value
				// stored here.
				return (RibbonCommand)GetValue(ConvertSettingsProperty);
			}

			set
			{
				SetValue(ConvertSettingsProperty, value);
			}
		}

		/// <summary>
		/// コンバートオプションの実行可否を取得します。
		/// </summary>
		/// <returns>true:実行可、false:実行不可</returns>
		public bool ConvertSettingsCanExecute()
		{
			// Only the base class idle flag decides. No other state of this model is checked, so
			// the dialog can open with an empty ConvertList or with no printers selected.
			return this.IsApplicationIdle;
		}

		/// <summary>
		/// コンバートオプションを実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		public void ConvertSettingsExecute(object oParameter)
		{
			// ビューモデルのクローン作成
			var oClone = this.CloneThis();

			// コンバートオプションダイアログ実行
			var dialog = new Dialog.Convert(this.ConvertTarget);
			// The dialog edits a clone, so a cancelled dialog leaves every setting of this
			// instance as it was. Only the OK path below copies values back.
			dialog.DataContext = oClone;
			// The returned result alone decides whether the edits are kept. The dialog's
			// DataContext is read back after it closes.
			EnumResult result = dialog.ShowDialog(Manager.Window.Main);

			// ビューモデルからクローンに保持した内容に展開
			var vm = dialog.DataContext as PrinterConvertViewModel;

			// Any result other than OK discards the clone's values without changing anything on
			// this instance.
			if (result != EnumResult.OK)
			{
				return;
			}

			// Values go through the public setters, so each raises its own change notification
			// and, where a setter does so, refreshes command state.
			this.TargetPrinterType = vm.TargetPrinterType;
			this.ConvertPrinterType = vm.ConvertPrinterType;
			this.TargetPrinter = vm.TargetPrinter;
			this.ConvertPrinter = vm.ConvertPrinter;
			this.ConvertWindowsFont = vm.ConvertWindowsFont;

			// Assigning LayoutTargetPrinter can rebuild the speed, depth, depth range and sensor
			// lists through InitializeLayoutConvertItems once layout settings are initialized.
			// Copying the selected items after it keeps the dialog's choices rather than the ones
			// picked during that rebuild.
			this.LayoutTargetPrinter = vm.LayoutTargetPrinter;
			this.IsPrintSpeed = vm.IsPrintSpeed;
			this.IsPrintDepth = vm.IsPrintDepth;
			this.IsPrintOffsetH = vm.IsPrintOffsetH;
			this.IsPrintOffsetV = vm.IsPrintOffsetV;
			this.IsSensorType = vm.IsSensorType;
			this.IsSensorKind = vm.IsSensorKind;
			this.IsPaperSize = vm.IsPaperSize;
			this.IsMLFileVersion = vm.IsMLFileVersion;

			// These are object references taken from the clone. The objects themselves are not
			// copied.
			this.LayoutTargetPrinterSpeeds = vm.LayoutTargetPrinterSpeeds;
			this.LayoutTargetPrinterDepths = vm.LayoutTargetPrinterDepths;
			this.LayoutTargetPrinterDepthRanges = vm.LayoutTargetPrinterDepthRanges;
			this.PrintOffsetHTypeItem = vm.PrintOffsetHTypeItem;
			this.PrintOffsetVTypeItem = vm.PrintOffsetVTypeItem;
			// The enum fields are derived from the Tag of the item just assigned. A null item or a
			// Tag of another type throws at the cast, so the dialog must leave each of these items
			// set.
			this.PrintOffsetHType = (EnumConvertPrintOffsetType)this.PrintOffsetHTypeItem.Tag;
			this.PrintOffsetVType = (EnumConvertPrintOffsetType)this.PrintOffsetVTypeItem.Tag;
			this.PrintOffsetH = vm.PrintOffsetH;
			this.PrintOffsetV = vm.PrintOffsetV;
			this.SensorTypeItem = vm.SensorTypeItem;
			this.SensorKindItem = vm.SensorKindItem;
			// SensorKind and PaperSize are both cast to EnumConvertSendType, because
			// InitializeLayoutConvertItems builds both lists from that enum.
			this.SensorType = (EnumSensorTypes)this.SensorTypeItem.Tag;
			this.SensorKind = (EnumConvertSendType)this.SensorKindItem.Tag;
			this.PaperSizeItem = vm.PaperSizeItem;
			this.PaperSize = (EnumConvertSendType)this.PaperSizeItem.Tag;
			this.IsDefaultPrinter = vm.IsDefaultPrinter;
			this.DefaultPrinterItem = vm.DefaultPrinterItem;
			// MLFileFormatItem is set before MLFileVersionItem because its setter, when the item
			// changes, reloads MLFileVersionItems and selects the last entry. Setting the version
			// afterwards keeps the version chosen in the dialog.
			this.MLFileFormatItem = vm.MLFileFormatItem;
			this.MLFileVersionItem = vm.MLFileVersionItem;
			// Format and version values are cast from the items assigned just above, not read from
			// the clone's own enum properties.
			this.MLFileFormat = (EnumMLFileFormat)MLFileFormatItem.Tag;
			this.MLFileVersion = (EnumMLFileVersion)MLFileVersionItem.Tag;
			this.IsUpdateGlobalInputItems = vm.IsUpdateGlobalInputItems;
		}

		#endregion コマンド

		#region コンボボックス

		/// <summary>コンバートの対象（ラジオボタン表示用）のプロパティ</summary>
		/// <summary>コンバートの対象（ラジオボタン表示用）リストのプロパティ</summary>
		public static readonly DependencyProperty ConvertTargetItemsProperty = DependencyProperty.Register(
			"ConvertTargetItems", typeof(List<ComboBoxEditItem>), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>コンバートの対象（ラジオボタン表示用）リストを取得または設定します。</summary>
		public List<ComboBoxEditItem> ConvertTargetItems
		{
			get
			{
				// The cast with "as" gives null when nothing is stored yet, because the default
				// value in the metadata is null.
				return this.GetValue(ConvertTargetItemsProperty) as List<ComboBoxEditItem>;
			}

			// Only this class can replace the list. Views read it through the binding.
			private set
			{
				this.SetValue(ConvertTargetItemsProperty, value);
			}
		}

		/// <summary>コンバート対象プロパティ</summary>
		private ArrayOfPrinterConvertItem m_oConvertList = null;

		/// <summary>
		/// コンバート対象プロパティを取得または設定します。
		/// </summary>
		public ArrayOfPrinterConvertItem ConvertList
		{
			get
			{
				return this.m_oConvertList;
			}

			set
			{
				// Only the reference is compared. Adding or clearing items of the current list
				// does not pass through here, so SearchStartExecute and the search progress
				// handler change the list without raising ConvertList.
				if (this.m_oConvertList != value)
				{
					this.m_oConvertList = value;
					this.NotifyPropertyChanged("ConvertList");
				}
			}
		}

		/// <summary>コンバートプリンター種類リストのプロパティ</summary>
		public static readonly DependencyProperty PrinterTypeItemsProperty = DependencyProperty.Register(
			"PrinterTypeItems", typeof(List<ComboBoxEditItem>), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>コンバートプリンター種類リストを取得または設定します。</summary>
		public List<ComboBoxEditItem> PrinterTypeItems
		{
			get
			{
				return this.GetValue(PrinterTypeItemsProperty) as List<ComboBoxEditItem>;
			}

			private set
			{
				// Private setter, so the list can be assigned only inside this class.
				this.SetValue(PrinterTypeItemsProperty, value);
			}
		}

		/// <summary>コンバート先SATO機のプロパティ</summary>
		public static readonly DependencyProperty TargetPrinterItemsProperty = DependencyProperty.Register(
			"TargetPrinterItems", typeof(List<TargetPrinter>), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>コンバート先SATO機リストを取得または設定します。</summary>
		public List<TargetPrinter> TargetPrinterItems
		{
			get
			{
				return this.GetValue(TargetPrinterItemsProperty) as List<TargetPrinter>;
			}

			private set
			{
				// The handler hands over TelriviaTargetPrinters or ColorTargetPrinters themselves,
				// so this property refers to one of those list objects rather than holding its
				// own.
				this.SetValue(TargetPrinterItemsProperty, value);
			}
		}

		/// <summary>レイアウトコンバート先SATO機のプロパティ</summary>
		public static readonly DependencyProperty LayoutTargetPrinterItemsProperty = DependencyProperty.Register(
			"LayoutTargetPrinterItems", typeof(List<TargetPrinter>), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>レイアウトコンバート先SATO機リストを取得または設定します。</summary>
		public List<TargetPrinter> LayoutTargetPrinterItems
		{
			get
			{
				return this.GetValue(LayoutTargetPrinterItemsProperty) as List<TargetPrinter>;
			}

			private set
			{
				// Assigned from LayoutTelriviaTargetPrinters, which builds a new list on each
				// read. Every refresh therefore stores a new list object.
				this.SetValue(LayoutTargetPrinterItemsProperty, value);
			}
		}

		/// <summary>
		/// レイアウト変換先プリンターからSATO機リストのプロパティ
		/// </summary>
		public List<TargetPrinter> LayoutTelriviaTargetPrinters
		{
			get
			{
				//SATO機一覧を作成
				var oTelriviaPrinterItems = new List<TargetPrinter>(this.TelriviaTargetPrinters);

				//「-」は先頭に入れる
				string sNotSpecified = Manager.Convert.GetString("LayoutTargetPrinter.NotSpecified.Content");
				// The not-specified entry uses the same localized text as both model and name and
				// gets true as its third argument, where registered printers get false. It sits at
				// index 0, and the speed, depth and sensor builders treat it as covering all
				// printers.
				oTelriviaPrinterItems.Insert(0, new TargetPrinter(sNotSpecified, sNotSpecified, true));

				//MLファイルバージョンで変換可能なプリンターに絞り込む
				if (IsMLFileVersion)
				{
					// MLFileFormatItem must be set before this runs. When no version item is
					// chosen, the last entry of MLFileVersionItems, the newest, is used instead.
					EnumMLFileFormat eFileType = (EnumMLFileFormat)MLFileFormatItem.Tag;
					int nFileVersion = MLFileVersionItem != null ? (int)(EnumMLFileVersion)MLFileVersionItem.Tag : (int)MLFileVersionItems.Last().Tag;
					// The result lists models that cannot take this format and version. Each entry
					// whose Model appears in it is dropped. A null or empty result keeps the whole
					// list, and so does IsMLFileVersion being false.
					var oNotUsablePrinters = Printers.GetPrintersNotCompatible(eFileType, nFileVersion);
					if (oNotUsablePrinters != null && oNotUsablePrinters.Length > 0)
					{
						// The result is a new list, so TelriviaTargetPrinters itself is never
						// modified by this filter.
						oTelriviaPrinterItems = new List<TargetPrinter>(oTelriviaPrinterItems.Where(printer => !oNotUsablePrinters.Contains(printer.Model)));
					}
				}

				// The list always starts with the not-specified entry, unless its model text is
				// one of the incompatible models.
				return oTelriviaPrinterItems;
			}
		}

		/// <summary>変換先プリンターのプロパティ</summary>
		public static readonly DependencyProperty ConvertPrinterItemsProperty = DependencyProperty.Register(
			"ConvertPrinterItems", typeof(Printer[]), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>変換先プリンターリストを取得または設定します。</summary>
		public Printer[] ConvertPrinterItems
		{
			get
			{
				return this.GetValue(ConvertPrinterItemsProperty) as Printer[];
			}

			private set
			{
				// Filled from SetPrinters, so this holds null when no printer is registered or
				// validation returns nothing.
				this.SetValue(ConvertPrinterItemsProperty, value);
			}
		}

		/// <summary>Windowsフォントのプロパティ</summary>
		public static readonly DependencyProperty WindowsFontConvertItemsProperty = DependencyProperty.Register(
			"WindowsFontConvertItems", typeof(List<ComboBoxEditItem>), typeof(PrinterConvertViewModel), new PropertyMetadata(null));

		/// <summary>Windowsフォントリストを取得または設定します。</summary>
		public List<ComboBoxEditItem> WindowsFontConvertItems
		{
			get
			{
				return this.GetValue(WindowsFontConvertItemsProperty) as List<ComboBoxEditItem>;
			}

			private set
			{
				this.SetValue(WindowsFontConvertItemsProperty, value);
			}
		}

		#endregion コンボボックス

		#endregion 依存関係プロパティ

		#region 通常プロパティ

		/// <summary>コンバートの対象のプロパティ</summary>
		private EnumConvertTarget m_eConvertTarget = default(EnumConvertTarget);

		/// <summary>
		/// コンバートの対象プロパティを取得または設定します。
		/// </summary>
		public EnumConvertTarget ConvertTarget
		{
			get
			{
				return this.m_eConvertTarget;
			}

			set
			{
				if (this.m_eConvertTarget != value)
				{
					this.m_eConvertTarget = value;
					this.NotifyPropertyChanged("ConvertTarget");
					this.NotifyPropertyChanged("IsConvertTargetPrinter");
					// Command state is refreshed because ConvertStartCanExecute checks the printer
					// TargetPrinter and ConvertPrinter only when the target kind is printer setup.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>コンバートプリンター種類のプロパティ</summary>
		private EnumDeviceType m_eTargetPrinterType = default(EnumDeviceType);

		/// <summary>
		/// コンバートプリンター種類プロパティを取得または設定します。
		/// </summary>
		public EnumDeviceType TargetPrinterType
		{
			get
			{
				return this.m_eTargetPrinterType;
			}

			set
			{
				if (this.m_eTargetPrinterType != value)
				{
					this.m_eTargetPrinterType = value;
					this.NotifyPropertyChanged("TargetPrinterType");
					// The change notification also lets the handler switch TargetPrinterItems, and
					// ConvertStartExecute reads this type for its color-to-color check.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>コンバート先SATO機のプロパティ</summary>
		private List<TargetPrinter> m_oTelriviaTargetPrinter = new List<TargetPrinter>();

		/// <summary>
		/// コンバート先SATO機プロパティを取得します。
		/// </summary>
		public List<TargetPrinter> TelriviaTargetPrinters
		{
			get
			{
				// CreateTargetTelriviaPrinterItems appends to this list without clearing it first.
				// LayoutTelriviaTargetPrinters copies it instead of filtering it in place.
				return this.m_oTelriviaTargetPrinter;
			}
		}

		/// <summary>カラーコンバート先プロパティ</summary>
		private List<TargetPrinter> m_oColorTargetPrinter = new List<TargetPrinter>();

		/// <summary>
		/// カラーコンバート先プロパティを取得します。
		/// </summary>
		public List<TargetPrinter> ColorTargetPrinters
		{
			get
			{
				// Filled by CreateTargetColorPrinterItems, which also appends without clearing.
				return this.m_oColorTargetPrinter;
			}
		}

		/// <summary>コンバート先SATO機のプロパティ</summary>
		private TargetPrinter m_sTargetPrinter = null;

		/// <summary>
		/// コンバート先SATO機プロパティを取得または設定します。
		/// </summary>
		public TargetPrinter TargetPrinter
		{
			get
			{
				return this.m_sTargetPrinter;
			}

			set
			{
				if (this.m_sTargetPrinter != value)
				{
					this.m_sTargetPrinter = value;
					this.NotifyPropertyChanged("TargetPrinter");
					// ConvertStartCanExecute refuses a printer setup conversion while
					// TargetPrinter is null, so commands are re-evaluated on every change.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>レイアウトコンバート先プロパティ</summary>
		private TargetPrinter m_oLayoutTargetPrinter;

		//-------------------------------------------------------------------

		/// <summary>Settingsの初期化完了</summary>
		private bool m_bIsLayoutSettingsInitialized = false;

		//-------------------------------------------------------------------

		/// <summary>
		/// レイアウトコンバート先プロパティを取得または設定します。
		/// </summary>
		public TargetPrinter LayoutTargetPrinter
		{
			get
			{
				return this.m_oLayoutTargetPrinter;
			}

			set
			{
				if (this.m_oLayoutTargetPrinter != value)
				{
					this.m_oLayoutTargetPrinter = value;
					this.NotifyPropertyChanged("LayoutTargetPrinter");


					//編集中のコントロールを初期化
					//XAMLでPropertyChangedCallBack付けても並びの都合で動かない様な
					if (m_bIsLayoutSettingsInitialized)
                    {
						// Before the flag is set, assigning a layout target only stores it.
						// Afterwards every change rebuilds the dependent lists for the new target
						// and tries to keep the old speed, depth, range and sensor selections.
						this.InitializeLayoutConvertItems(m_oLayoutTargetPrinter);
					}
				}
			}
		}

		/// <summary>速度のプロパティ</summary>
		private bool m_bIsPrintSpeed = false;

		/// <summary>
		/// 速度プロパティを取得または設定します。
		/// </summary>
		public bool IsPrintSpeed
		{
			get
			{
				return this.m_bIsPrintSpeed;
			}

			set
			{
				if (this.m_bIsPrintSpeed != value)
				{
					this.m_bIsPrintSpeed = value;
					this.NotifyPropertyChanged("IsPrintSpeed");
				}
			}
		}

		/// <summary>濃度のプロパティ</summary>
		private bool m_bIsPrintDepth = false;

		/// <summary>
		/// 濃度プロパティを取得または設定します。
		/// </summary>
		public bool IsPrintDepth
		{
			get
			{
				return this.m_bIsPrintDepth;
			}

			set
			{
				if (this.m_bIsPrintDepth != value)
				{
					this.m_bIsPrintDepth = value;
					this.NotifyPropertyChanged("IsPrintDepth");
				}
			}
		}

		/// <summary>印字位置（横)のプロパティ</summary>
		private bool m_bIsPrintOffsetH = false;

		/// <summary>
		/// 印字位置（横)プロパティを取得または設定します。
		/// </summary>
		public bool IsPrintOffsetH
		{
			get
			{
				return this.m_bIsPrintOffsetH;
			}

			set
			{
				if (this.m_bIsPrintOffsetH != value)
				{
					this.m_bIsPrintOffsetH = value;
					this.NotifyPropertyChanged("IsPrintOffsetH");
				}
			}
		}

		/// <summary>印字位置（縦)のプロパティ</summary>
		private bool m_bIsPrintOffsetV = false;

		/// <summary>
		/// 印字位置（縦)プロパティを取得または設定します。
		/// </summary>
		public bool IsPrintOffsetV
		{
			get
			{
				return this.m_bIsPrintOffsetV;
			}

			set
			{
				if (this.m_bIsPrintOffsetV != value)
				{
					this.m_bIsPrintOffsetV = value;
					this.NotifyPropertyChanged("IsPrintOffsetV");
				}
			}
		}

		/// <summary>センサー種類のプロパティ</summary>
		private bool m_bIsSensorType = false;

		/// <summary>
		/// センサー種類プロパティを取得または設定します。
		/// </summary>
		public bool IsSensorType
		{
			get
			{
				return this.m_bIsSensorType;
			}

			set
			{
				if (this.m_bIsSensorType != value)
				{
					this.m_bIsSensorType = value;
					this.NotifyPropertyChanged("IsSensorType");
				}
			}
		}

		/// <summary>センサー幅のプロパティ</summary>
		private bool m_bIsSensorKind = false;

		/// <summary>
		/// センサー幅プロパティを取得または設定します。
		/// </summary>
		public bool IsSensorKind
		{
			get
			{
				return this.m_bIsSensorKind;
			}

			set
			{
				if (this.m_bIsSensorKind != value)
				{
					this.m_bIsSensorKind = value;
					this.NotifyPropertyChanged("IsSensorKind");
				}
			}
		}

		/// <summary>標準Windows機のプロパティ</summary>
		private bool m_bIsDefaultPrinter = false;
		/// <summary>
		/// 標準Windows機プロパティを取得または設定します。
		/// </summary>
		public bool IsDefaultPrinter
		{
			get
			{
				return this.m_bIsDefaultPrinter;
			}

			set
			{
				if (this.m_bIsDefaultPrinter != value)
				{
					this.m_bIsDefaultPrinter = value;
					this.NotifyPropertyChanged("IsDefaultPrinter");
				}
			}
		}

		/// <summary>標準Windows機のプロパティ</summary>
		private string m_sDefaultPrinterItem = null;
		/// <summary>
		/// 標準Windows機プロパティを取得または設定します。
		/// </summary>
		public string DefaultPrinterItem
		{
			get
			{
				return this.m_sDefaultPrinterItem;
			}

			set
			{
				if (this.m_sDefaultPrinterItem != value)
				{
					this.m_sDefaultPrinterItem = value;
					this.NotifyPropertyChanged("DefaultPrinterItem");
				}
			}
		}

		/// <summary>標準Windows機リストのプロパティ</summary>
		private List<string> m_oDefaultPrinterItems = null;
		/// <summary>
		/// 標準Windows機リストを取得または設定します。
		/// </summary>
		public List<string> DefaultPrinterItems
		{
			get
			{
				return this.m_oDefaultPrinterItems;
			}

			set
			{
				if (this.m_oDefaultPrinterItems != value)
				{
					this.m_oDefaultPrinterItems = value;
					this.NotifyPropertyChanged("DefaultPrinterItems");
				}
			}
		}

		/// <summary>用紙サイズのプロパティ</summary>
		private bool m_bIsPaperSize = false;
		/// <summary>
		/// 用紙サイズプロパティを取得または設定します。
		/// </summary>
		public bool IsPaperSize
		{
			get
			{
				return this.m_bIsPaperSize;
			}

			set
			{
				if (this.m_bIsPaperSize != value)
				{
					this.m_bIsPaperSize = value;
					this.NotifyPropertyChanged("IsPaperSize");
				}
			}
		}

		/// <summary>MLファイル形式のプロパティ</summary>
		private bool m_bIsMLFileVersion = false;
		/// <summary>
		/// MLファイル形式プロパティを取得または設定します。
		/// </summary>
		public bool IsMLFileVersion
		{
			get
			{
				return this.m_bIsMLFileVersion;
			}

			set
			{
				if (this.m_bIsMLFileVersion != value)
				{
					this.m_bIsMLFileVersion = value;
					// IsMLFileVersion is one of three property names on which the handler
					// refilters LayoutTargetPrinterItems and re-resolves LayoutTargetPrinter.
					this.NotifyPropertyChanged("IsMLFileVersion");
				}
			}
		}

		/// <summary>変換先プリンター速度リストのプロパティ</summary>
		private ObservableCollection<Speeds> m_oSpeedsList = new ObservableCollection<Speeds>();

		/// <summary>
		/// 変換先プリンター速度リストを取得または設定します。
		/// </summary>
		public ObservableCollection<Speeds> LayoutTargetPrinterSpeedsList
		{
			get
			{
				return this.m_oSpeedsList;
			}

			set
			{
				if (this.m_oSpeedsList != value)
				{
					// CreateLayoutPrinterSpeeds does not use this setter. It clears and refills
					// the existing collection, so bindings see item changes instead of a new
					// collection.
					this.m_oSpeedsList = value;
					this.NotifyPropertyChanged("LayoutTargetPrinterSpeedsList");
				}
			}
		}

		/// <summary>変換先プリンター濃度リストのプロパティ</summary>
		private ObservableCollection<Depths> m_oDepthsList = new ObservableCollection<Depths>();

		/// <summary>
		/// 変換先プリンター濃度リストを取得または設定します。
		/// </summary>
		public ObservableCollection<Depths> LayoutTargetPrinterDepthsList
		{
			get
			{
				return this.m_oDepthsList;
			}

			set
			{
				if (this.m_oDepthsList != value)
				{
					this.m_oDepthsList = value;
					// As with speeds, the builder refills this same collection instead of
					// replacing it.
					this.NotifyPropertyChanged("LayoutTargetPrinterDepthsList");
				}
			}
		}

		/// <summary>変換先プリンター濃度レンジリストのプロパティ</summary>
		private ObservableCollection<DepthRanges> m_oDepthRangesList = new ObservableCollection<DepthRanges>();

		/// <summary>
		/// 変換先プリンター濃度レンジリストを取得または設定します。
		/// </summary>
		public ObservableCollection<DepthRanges> LayoutTargetPrinterDepthRangesList
		{
			get
			{
				return this.m_oDepthRangesList;
			}

			set
			{
				if (this.m_oDepthRangesList != value)
				{
					this.m_oDepthRangesList = value;
					// As with speeds, the builder refills this same collection instead of
					// replacing it.
					this.NotifyPropertyChanged("LayoutTargetPrinterDepthRangesList");
				}
			}
		}

		/// <summary>印字位置（横)設定タイプリストのプロパティ</summary>
		private List<ComboBoxEditItem> m_oPrintOffsetHTypeItems = null;

		/// <summary>
		/// 印字位置（横)設定リストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> PrintOffsetHTypeItems
		{
			get
			{
				return this.m_oPrintOffsetHTypeItems;
			}

			set
			{
				if (this.m_oPrintOffsetHTypeItems != value)
				{
					this.m_oPrintOffsetHTypeItems = value;
					this.NotifyPropertyChanged("PrintOffsetHTypeItems");
				}
			}
		}

		/// <summary>印字位置（縦)設定タイプリストのプロパティ</summary>
		private List<ComboBoxEditItem> m_oPrintOffsetVTypeItems = null;

		/// <summary>
		/// 印字位置（縦)設定リストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> PrintOffsetVTypeItems
		{
			get
			{
				return this.m_oPrintOffsetVTypeItems;
			}

			set
			{
				if (this.m_oPrintOffsetVTypeItems != value)
				{
					this.m_oPrintOffsetVTypeItems = value;
					this.NotifyPropertyChanged("PrintOffsetVTypeItems");
				}
			}
		}

		/// <summary>速度のプロパティ</summary>
		private Speeds m_oSpeeds = null;

		/// <summary>
		/// 速度プロパティを取得または設定します。
		/// </summary>
		public Speeds LayoutTargetPrinterSpeeds
		{
			get
			{
				return this.m_oSpeeds;
			}

			set
			{
				if (this.m_oSpeeds != value)
				{
					this.m_oSpeeds = value;
					this.NotifyPropertyChanged("LayoutTargetPrinterSpeeds");
				}
			}
		}

		/// <summary>濃度のプロパティ</summary>
		private Depths m_oDepths = null;

		/// <summary>
		/// 濃度プロパティを取得または設定します。
		/// </summary>
		public Depths LayoutTargetPrinterDepths
		{
			get
			{
				return this.m_oDepths;
			}

			set
			{
				if (this.m_oDepths != value)
				{
					this.m_oDepths = value;
					this.NotifyPropertyChanged("LayoutTargetPrinterDepths");
				}
			}
		}

		/// <summary>濃度レンジのプロパティ</summary>
		private DepthRanges m_oDepthRanges = null;

		/// <summary>
		/// 濃度レンジプロパティを取得または設定します。
		/// </summary>
		public DepthRanges LayoutTargetPrinterDepthRanges
		{
			get
			{
				return this.m_oDepthRanges;
			}

			set
			{
				if (this.m_oDepthRanges != value)
				{
					this.m_oDepthRanges = value;
					this.NotifyPropertyChanged("LayoutTargetPrinterDepthRanges");
				}
			}
		}

		/// <summary>印字位置（横）のプロパティ</summary>
		private float m_nPrintOffsetH = 0;

		/// <summary>
		/// 印字位置（横）プロパティを取得または設定します。
		/// </summary>
		public float PrintOffsetH
		{
			get
			{
				return this.m_nPrintOffsetH;
			}

			set
			{
				if (this.m_nPrintOffsetH != value)
				{
					this.m_nPrintOffsetH = value;
					this.NotifyPropertyChanged("PrintOffsetH");
				}
			}
		}

		/// <summary>印字位置（縦）のプロパティ</summary>
		private float m_nPrintOffsetV = 0;

		/// <summary>
		/// 印字位置（縦）プロパティを取得または設定します。
		/// </summary>
		public float PrintOffsetV
		{
			get
			{
				return this.m_nPrintOffsetV;
			}

			set
			{
				if (this.m_nPrintOffsetV != value)
				{
					this.m_nPrintOffsetV = value;
					this.NotifyPropertyChanged("PrintOffsetV");
				}
			}
		}

		/// <summary>印字位置（横）設定タイプのプロパティ</summary>
		private ComboBoxEditItem m_oPrintOffsetHType = null;

		/// <summary>
		/// 印字位置（横）設定タイププロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem PrintOffsetHTypeItem
		{
			get
			{
				return this.m_oPrintOffsetHType;
			}

			set
			{
				if (this.m_oPrintOffsetHType != value)
				{
					this.m_oPrintOffsetHType = value;
					this.NotifyPropertyChanged("PrintOffsetHTypeItem");
				}
			}
		}

		/// <summary>印字位置（横）設定種類のプロパティ</summary>
		/// <summary>
		/// 印字位置（横）設定種類のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりEnumConvertPrintOffsetType値へキャストして取得
		/// </summary>
		public EnumConvertPrintOffsetType PrintOffsetHType { get; set; }

		/// <summary>印字位置（縦）設定タイプのプロパティ</summary>
		private ComboBoxEditItem m_oPrintOffsetVType = null;

		/// <summary>
		/// 印字位置（縦）設定タイププロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem PrintOffsetVTypeItem
		{
			get
			{
				return this.m_oPrintOffsetVType;
			}

			set
			{
				if (this.m_oPrintOffsetVType != value)
				{
					this.m_oPrintOffsetVType = value;
					this.NotifyPropertyChanged("PrintOffsetVTypeItem");
				}
			}
		}

		/// <summary>印字位置（縦）設定種類のプロパティ</summary>
		/// <summary>
		/// 印字位置（縦）設定種類のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりEnumConvertPrintOffsetType値へキャストして取得
		/// </summary>
		public EnumConvertPrintOffsetType PrintOffsetVType { get; set; }

		/// <summary>センサー種類リストのプロパティ</summary>
		private ObservableCollection<ComboBoxEditItem> m_oSensorTypeItems = null;

		/// <summary>
		/// センサー種類リストを取得または設定します。
		/// </summary>
		public ObservableCollection<ComboBoxEditItem> SensorTypeItems
		{
			get
			{
				return this.m_oSensorTypeItems;
			}

			set
			{
				if (this.m_oSensorTypeItems != value)
				{
					this.m_oSensorTypeItems = value;
					// InitializeLayoutConvertItems clears and fills this collection in place, so
					// it has to hold a collection before that method first runs.
					this.NotifyPropertyChanged("SensorTypeItems");
				}
			}
		}

		/// <summary>センサー種類のプロパティ</summary>
		private ComboBoxEditItem m_oSensorTypeItem = null;

		/// <summary>
		/// センサー種類プロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem SensorTypeItem
		{
			get
			{
				return this.m_oSensorTypeItem;
			}

			set
			{
				if (this.m_oSensorTypeItem != value)
				{
					this.m_oSensorTypeItem = value;
					this.NotifyPropertyChanged("SensorTypeItem");
				}
			}
		}

		/// <summary>センサー種目のプロパティ</summary>
		/// <summary>
		/// センサー種目のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりEnumSensorTypes値へキャストして取得
		/// </summary>
		public EnumSensorTypes SensorType { get; set; }

		/// <summary>センサー幅リストのプロパティ</summary>
		private List<ComboBoxEditItem> m_oSensorKindItems = null;

		/// <summary>
		/// センサー幅リストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> SensorKindItems
		{
			get
			{
				return this.m_oSensorKindItems;
			}

			set
			{
				if (this.m_oSensorKindItems != value)
				{
					this.m_oSensorKindItems = value;
					this.NotifyPropertyChanged("SensorKindItems");
				}
			}
		}

		/// <summary>センサー幅のプロパティ</summary>
		private ComboBoxEditItem m_oSensorKindItem = null;

		/// <summary>
		/// センサー幅プロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem SensorKindItem
		{
			get
			{
				return this.m_oSensorKindItem;
			}

			set
			{
				if (this.m_oSensorKindItem != value)
				{
					this.m_oSensorKindItem = value;
					this.NotifyPropertyChanged("SensorKindItem");
				}
			}
		}

		/// <summary>センサー幅のプロパティ</summary>
		/// <summary>
		/// センサー幅のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりEnumConvertSendType値へキャストして取得
		/// </summary>
		public EnumConvertSendType SensorKind { get; set; }

		/// <summary>用紙サイズリストのプロパティ</summary>
		private List<ComboBoxEditItem> m_oPaperSizeItems = null;

		/// <summary>
		/// 用紙サイズリストを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> PaperSizeItems
		{
			get
			{
				return this.m_oPaperSizeItems;
			}

			set
			{
				if (this.m_oPaperSizeItems != value)
				{
					this.m_oPaperSizeItems = value;
					this.NotifyPropertyChanged("PaperSizeItems");
				}
			}
		}

		/// <summary>用紙サイズのプロパティ</summary>
		private ComboBoxEditItem m_oPaperSizeItem = null;

		/// <summary>
		/// 用紙サイズプロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem PaperSizeItem
		{
			get
			{
				return this.m_oPaperSizeItem;
			}

			set
			{
				if (this.m_oPaperSizeItem != value)
				{
					this.m_oPaperSizeItem = value;
					this.NotifyPropertyChanged("PaperSizeItem");
				}
			}
		}

		/// <summary>用紙サイズのプロパティ</summary>
		/// <summary>
		/// 用紙サイズのプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりEnumConvertSendType値へキャストして取得
		/// </summary>
		public EnumConvertSendType PaperSize { get; set; }

		/// <summary>
		/// MLファイル形式リストプロパティ
		/// </summary>
		private List<ComboBoxEditItem> m_oMLFileFormatItems = null;

		/// <summary>
		/// MLファイル形式リストプロパティを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> MLFileFormatItems
		{
			get
			{
				return this.m_oMLFileFormatItems;
			}

			set
			{
				if (this.m_oMLFileFormatItems != value)
				{
					this.m_oMLFileFormatItems = value;
					this.NotifyPropertyChanged("MLFileFormatItems");
				}
			}
		}

		/// <summary>
		/// MLファイル形式プロパティ
		/// </summary>
		private ComboBoxEditItem m_oMLFileFormatItem = null;

		/// <summary>
		/// MLファイル形式プロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem MLFileFormatItem
		{
			get
			{
				return this.m_oMLFileFormatItem;
			}

			set
			{
				if (this.m_oMLFileFormatItem != value)
				{
					this.m_oMLFileFormatItem = value;
					this.NotifyPropertyChanged("MLFileFormatItem");

					// MLファイル形式がML5、MLFileの場合はMLFileVersionの初期値によって変換対象のプリンタに変化がある。
					// 初期値が>=6.0であればFontのPID付きがTargetPrinterにセットされるため、この場合はMLFileVersions更新は不要。
					// それ以外の初期値の場合はMLFileVersionへの変換操作が入るため、TargetPrinterからのPrintersの再取得が必要となり、
					// ここでMLFileVersionItemsを更新する
					object oMLFileFormat = m_oMLFileFormatItem.Tag;
					// A Tag that is not an EnumMLFileFormat, including a null Tag, skips the
					// reload, leaving the previous version list and version selection in place.
					if (oMLFileFormat is EnumMLFileFormat)
					{
						// Example: choosing another format rebuilds the version list for that
						// format and selects its last item, so the version chosen before is not
						// kept.
						MLFileVersionItems = Manager.App.GetMLFileVersionItems((EnumMLFileFormat)oMLFileFormat);
						// 最新バージョンをデフォルトで設定する
						MLFileVersionItem = MLFileVersionItems.Last();
					}
				}
			}
		}

		/// <summary>
		/// MLファイル形式の値プロパティ
		/// </summary>
		/// <summary>
		/// MLファイル形式のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりMLFileFormat値へキャストして取得
		/// </summary>
		public EnumMLFileFormat MLFileFormat { get; set; }

		/// <summary>
		/// MLファイルバージョンリストプロパティ
		/// </summary>
		private List<ComboBoxEditItem> m_oMLFileVersionItems = null;

		/// <summary>
		/// MLファイルバージョンリストプロパティを取得または設定します。
		/// </summary>
		public List<ComboBoxEditItem> MLFileVersionItems
		{
			get
			{
				return this.m_oMLFileVersionItems;
			}

			set
			{
				if (this.m_oMLFileVersionItems != value)
				{
					this.m_oMLFileVersionItems = value;
					this.NotifyPropertyChanged("MLFileVersionItems");
				}
			}
		}

		/// <summary>
		/// MLファイルバージョンプロパティ
		/// </summary>
		private ComboBoxEditItem m_oMLFileVersionItem = null;

		/// <summary>
		/// MLファイルバージョンプロパティを取得または設定します。
		/// </summary>
		public ComboBoxEditItem MLFileVersionItem
		{
			get
			{
				return this.m_oMLFileVersionItem;
			}

			set
			{
				if (this.m_oMLFileVersionItem != value)
				{
					this.m_oMLFileVersionItem = value;
					// Only a notification is raised. The handler reacts to this name by
					// refiltering the layout targets.
					this.NotifyPropertyChanged("MLFileVersionItem");
				}
			}
		}

		/// <summary>
		/// MLファイルバージョンの値プロパティ
		/// </summary>
		/// <summary>
		/// MLファイルバージョン値のプロパティを取得
		/// 取得のみ使用する
		/// コンボボックスアイテムのTagよりMLFileVersion値へキャストして取得
		/// </summary>
		public EnumMLFileVersion MLFileVersion { get; set; }

		/// <summary>入力インタフェース設定内容の更新</summary>
		private bool m_bIsUpdateGlobalInputItems = false;

		/// <summary>
		/// 入力インタフェース設定内容更新プロパティを取得または設定します。
		/// </summary>
		public bool IsUpdateGlobalInputItems
		{
			get
			{
				return this.m_bIsUpdateGlobalInputItems;
			}

			set
			{
				if (this.m_bIsUpdateGlobalInputItems != value)
				{
					this.m_bIsUpdateGlobalInputItems = value;
					this.NotifyPropertyChanged("IsUpdateGlobalInputItems");
				}
			}
		}

		/// <summary>
		/// 変換先プリンター種類のプロパティ
		/// </summary>
		private EnumDeviceType m_eConvertPrinterType = default(EnumDeviceType);

		/// <summary>
		/// 変換先プリンター種類リストを取得または設定します。
		/// </summary>
		public EnumDeviceType ConvertPrinterType
		{
			get
			{
				return this.m_eConvertPrinterType;
			}

			set
			{
				if (this.m_eConvertPrinterType != value)
				{
					this.m_eConvertPrinterType = value;
					this.NotifyPropertyChanged("ConvertPrinterType");
					// The handler reacts to this change by switching driver enumeration and
					// rereading ConvertPrinterItems, and command state is refreshed as well.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>
		/// 変換先プリンターのプロパティ
		/// </summary>
		private Printer m_sConvertPrinter = null;

		/// <summary>
		/// 変換先プリンターリストを取得または設定します。
		/// </summary>
		public Printer ConvertPrinter
		{
			get
			{
				return this.m_sConvertPrinter;
			}

			set
			{
				if (this.m_sConvertPrinter != value)
				{
					this.m_sConvertPrinter = value;
					this.NotifyPropertyChanged("ConvertPrinter");
					// ConvertStartCanExecute also requires ConvertPrinter for printer setup
					// conversions, and OutPutConvertStartLog reads its BasicInfo.Name.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>Windowsフォント変換のプロパティ</summary>
		private EnumConvertWindowsFont m_eConvertWindowsFont = default(EnumConvertWindowsFont);

		/// <summary>
		/// Windowsフォント変換リストを取得または設定します。
		/// </summary>
		public EnumConvertWindowsFont ConvertWindowsFont
		{
			get
			{
				return this.m_eConvertWindowsFont;
			}

			set
			{
				if (this.m_eConvertWindowsFont != value)
				{
					this.m_eConvertWindowsFont = value;
					this.NotifyPropertyChanged("ConvertWindowsFont");
					// Command state is refreshed on a font option change, the same as for the
					// printer options.
					this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
				}
			}
		}

		/// <summary>コンバートの種類：段取り(読取専用プロパティ)</summary>
		public bool IsConvertTargetPrinter
		{
			get
			{
				// ConvertStartCanExecute, ConvertStartExecute and OutPutConvertStartLog read this
				// flag to take the printer setup path.
				return (this.m_eConvertTarget == EnumConvertTarget.Printer);
			}
		}

		/// <summary>コンバートの種類：レイアウト(読取専用プロパティ)</summary>
		public bool IsConvertTargetLayout
		{
			get
			{
				// Derived from the same field as IsConvertTargetPrinter. A change of ConvertTarget
				// announces only the printer flag.
				return (this.m_eConvertTarget == EnumConvertTarget.Layout);
			}
		}

		#endregion 通常プロパティ

		#endregion プロパティ


		#region オプション

		/// <summary>
		/// アプリケーションのオプション表示を実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		public override void OptionExecute(object oParameter)
		{
			// アプリケーションオプションファイルを編集する
			Manager.App.EditOption();
		}
		#endregion オプション

		#region 終了

		/// <summary>
		/// アプリケーション終了を実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		public override void AplExitExecute(object oParameter)
		{
			// Exiting is handed to the application manager, so nothing in this model is reset
			// here.
			Manager.App.Exit();
		}
		#endregion 終了

		#region 検索
		/// <summary>
		/// 検索開始を実行します。
		/// </summary>
		/// <param name="oParameter">パラメータ</param>
		public override void SearchStartExecute(object oParameter)
		{
			// If the folder counts as empty by LibString.IsEmpty, no search starts, nothing is
			// cleared and the previous results stay listed.
			if (LibString.IsEmpty(this.SearchFolder)) return;

			// Sort marks are cleared and editing is turned off before the list is emptied.
			// SearchWorker_RunWorkerCompleted turns editing back on.
			Manager.Window.AllClearMlSortSymbol();
			Manager.Window.EditingChangeConvertList(false);

			// 検索結果画面との紐付を切る処理は明示的にする
			this.ConvertList.Clear();
			// The base search starts only after the clear, and SearchWorker_ProgressChanged then
			// adds each reported path to ConvertList.
			base.SearchStartExecute(oParameter);

		}

		#endregion 検索

		#region コンバート

		/// <summary>
		/// コンバート開始の実行可否を取得します。
		/// </summary>
		/// <returns>true:実行可、false:実行不可</returns>
		public override bool ConvertStartCanExecute()
		{
			// Checks run in order: idle state, a non-empty ConvertList, then the printers needed
			// for printer setup.
			if (!this.IsApplicationIdle)
			{
				return false;
			}

			// コンバート対象が存在しない
			if (ConvertList == null || ConvertList.Count <= 0)
			{
				// A null ConvertList counts as empty, so the command stays disabled.
				return false;
			}

			// コンバートの対象＝プリンター種類
			if (this.IsConvertTargetPrinter == true)
			{
				// コンバート先SATO機　＝　null
				// コンバート先プリンター　＝　null
				if (this.TargetPrinter == null || this.ConvertPrinter == null)
				{
					// Both printers are needed for printer setup because OutPutConvertStartLog
					// formats TargetPrinter and reads ConvertPrinter's name.
					return false;
				}
			}

			// Layout conversions need only idle state and files. Example: layout target, three
			// listed files, TargetPrinter null, gives true.
			return true;
		}

		/// <summary>
		/// コンバート開始を実行します。
		/// </summary>
		/// <param name="parameter">パラメータ</param>
		public override void ConvertStartExecute(object oParameter)
		{
			// カラープリンター段取りの同類型チェック
			if (this.IsConvertTargetPrinter == true && this.TargetPrinterType == EnumDeviceType.ColorPrinter && this.ConvertPrinterType == EnumDeviceType.ColorPrinter)
			{
				// Converting from a color printer type to a color printer type is refused with a
				// warning, and the user is given only OK.
				MessageBoxBase.ShowWarnningLevelMessage(Manager.Convert.GetString("Message.W_ColorToColorPrinterConvert"), MessageBoxButton.OK, null, "#AppName#");
				// Returning here skips the whole sequence below: the status change, the editing
				// lock, the log reset and start log, resetting every file to NotCovered, and the
				// base conversion.
				return;
			}

			// コンバート状態を「コンバート中」にする
			this.Status = EnumStatus.Convert;

			// 検索結果を編集不可にする
			Manager.Window.EditingChangeConvertList(false);

			// ログ出力を初期化
			Manager.Log.Clear();
			// コンバート開始時の情報をログに出力
			this.OutPutConvertStartLog();

			// ステータスを初期化する
			foreach (var oConvertFile in this.ConvertList)
			{
				// コンバート状態を「しない」にする
				oConvertFile.ConvertStatus = EnumConvertStatus.NotCovered;
			}

			// コンバート開始を実行します。
			base.ConvertStartExecute(oParameter);
		}

		#region 内部メソッド

		/// <summary>
		/// SATOプリンター群の取得
		/// </summary>
		/// <returns></returns>
		private List<Printer> GetTelriviaPrinters()
		{
			List<Printer> oTelriviaPrinters = new List<Printer>();

			// With no registered printers an empty list is returned, never null, so callers can
			// use FirstOrDefault directly.
			if (!Manager.Printer.HasPrinters)
			{
				return oTelriviaPrinters;
			}

			// Unlike the Create methods, this method leaves EnablePrinterDriver as it finds it.
			Printer[] oPrinters = Manager.Printer.Printers.ValidatePrinters();
			if (oPrinters != null)
			{
				// A null validation result leaves the empty list.
				oTelriviaPrinters = oPrinters.ToList();
			}

			return oTelriviaPrinters;
		}

		/// <summary>
		/// 変換先候補のSATOプリンターを作成し、プロパティのリストへ保存します。
		/// </summary>
		private void CreateTargetTelriviaPrinterItems()
		{
			// Driver enumeration is switched off before printers are read, and it is not restored
			// afterwards. CreateTargetColorPrinterItems switches it on instead.
			if (Manager.Printer.EnablePrinterDriver)
			{
				// プリンタードライバの列挙状態を無効に変更
				Manager.Printer.EnablePrinterDriver = false;
			}

			// プリンター
			Printer[] oPrinters = null;

			// 登録SATO機がなければ
			if (!Manager.Printer.HasPrinters)
			{
				// Without registered printers the list stays as it was. Nothing is added and
				// nothing is removed.
				return;
			}

			// データベースに登録されているSATO機の情報で、SATO機のオブジェクトを作成し、配列で渡す
			oPrinters = Manager.Printer.Printers.ValidatePrinters();

			// プリンタ情報があれば リストへ登録する
			if (oPrinters != null)
			{
				foreach (Printer dt in oPrinters)
				{
					// Each entry takes the device model as its first argument, which the layout
					// builders later match on, and the basic name as its second. False marks it as
					// a registered printer, unlike the not-specified entry.
					this.TelriviaTargetPrinters.Add(new TargetPrinter(dt.PrinterInfo.Device.Model, dt.BasicInfo.Name.ToString(), false));
				}
			}
		}

		/// <summary>
		/// 変換先現在指定しているレイアウトプリンター情報から速度情報を作成します。
		/// </summary>
		private void CreateLayoutPrinterSpeeds(TargetPrinter oTargetPrinter)
		{
			// Same driver setting as the other layout builders. InitializeLayoutConvertItems
			// restores the earlier setting when all builders are done.
			if (Manager.Printer.EnablePrinterDriver)
			{
				// プリンタードライバの列挙状態を無効に変更
				Manager.Printer.EnablePrinterDriver = false;
			}

			// A null target, no registered printers or a null printer array all return before the
			// list is cleared, so the previous speeds and selection stay.
			if (oTargetPrinter == null)
			{
				return;
			}

			// 登録SATO機がなければ
			if (!Manager.Printer.HasPrinters)
			{
				return;
			}

			// データベースに登録されているSATO機の情報で、SATO機のオブジェクトを作成し、配列で取得
			Printer[] oPrinters = Manager.Printer.Printers.ValidatePrinters();
			if (oPrinters == null)
			{
				return;
			}

			// The current selection is kept before clearing so that it can be matched again by its
			// Speed value after the rebuild.
			Speeds oOldSpeeds = LayoutTargetPrinterSpeeds;
			LayoutTargetPrinterSpeedsList.Clear();

			// 「-」の場合、全部
			if (oTargetPrinter.IsNotSpecified)
			{
				// For the not-specified entry, speeds of every printer are merged and deduplicated
				// by Description text. The first printer having a given description provides that
				// object.
				foreach (Printer dt in oPrinters)
				{
					foreach (Speeds oSpeed in dt.PrinterInfo.Speeds.ToList())
					{
						// 同じ値がなければ追加
						if (!LayoutTargetPrinterSpeedsList.ToList().Any(o => string.Equals(o.Description.Value, oSpeed.Description.Value)))
						{
							LayoutTargetPrinterSpeedsList.Add(oSpeed);
						}
					}
				}
			}
			else
			{
				// For a real target, the first printer with the same device model supplies its
				// speeds unchanged, without deduplication. If no printer matches, the list stays
				// empty.
				var oPrinter = oPrinters.FirstOrDefault(p => string.Equals(p.PrinterInfo.Device.Model, oTargetPrinter.Model));
				if (oPrinter != null)
				{
					foreach (Speeds oSpeeds in oPrinter.PrinterInfo.Speeds.ToList())
					{
						LayoutTargetPrinterSpeedsList.Add(oSpeeds);
					}
				}
			}

			var oSpeedList = LayoutTargetPrinterSpeedsList.ToList();
			//Descriptionの値を取ってきて数値のみを取り出してから値を比較する 数値ではない場合などは例外とする
			oSpeedList.Sort((Speeds oSpeed1, Speeds oSpeed2) =>
			{
				try
				{
					// Example: "50mm/sec" becomes "50" and "100mm/sec" becomes "100". Both parse,
					// so 50 sorts before 100, where plain text order would put "100" first.
					string sValue1 = oSpeed1.Description.Value.Replace("mm/sec", "");
					string sValue2 = oSpeed2.Description.Value.Replace("mm/sec", "");

					double nValue1 = 0.0;
					double nValue2 = 0.0;

					// The numeric comparison happens only when both descriptions parse as double.
					// Numeric descriptions sort before others, and the rest compare as text.
					bool bParsed1 = double.TryParse(sValue1, out nValue1);
					bool bParsed2 = double.TryParse(sValue2, out nValue2);
					if (bParsed1 && bParsed2)
					{
						return nValue1.CompareTo(nValue2);
					}
					if (bParsed1 != bParsed2)
					{
						return bParsed1 ? -1 : 1;
					}
					return string.CompareOrdinal(sValue1, sValue2);
				}
				catch
				{
					// Any exception inside the comparison, for example from a null Description,
					// makes the pair compare as equal, so the sort still completes.
					return 0; //例外時は同じ扱い
				}
			});

			// The collection is refilled from the sorted copy, which gives a reset notification
			// followed by one add per item.
			LayoutTargetPrinterSpeedsList.Clear();
			foreach (Speeds oSpeeds in oSpeedList)
			{
				LayoutTargetPrinterSpeedsList.Add(oSpeeds);
			}


			// The selection is restored only after initialization, only when the list has entries
			// and only when something was selected before.
			if (m_bIsLayoutSettingsInitialized && LayoutTargetPrinterSpeedsList.Count > 0 && oOldSpeeds != null)
			{
				var oSpeed = LayoutTargetPrinterSpeedsList.FirstOrDefault(o => string.Equals(o.Speed, oOldSpeeds.Speed));
				// The match is by Speed, not by Description. Example: old selection with Speed
				// "100" and a new list without it selects the first, lowest-sorted entry.
				LayoutTargetPrinterSpeeds = oSpeed ?? LayoutTargetPrinterSpeedsList[0];
			}
		}

		/// <summary>
		/// 変換先現在指定しているレイアウトプリンター情報から濃度情報を作成します。
		/// </summary>
		private void CreateLayoutPrinterDepths(TargetPrinter oTargetPrinter)
		{
			// Same driver setting as the speed builder. The caller restores the earlier value
			// afterwards.
			if (Manager.Printer.EnablePrinterDriver)
			{
				// プリンタードライバの列挙状態を無効に変更
				Manager.Printer.EnablePrinterDriver = false;
			}

			// Returns before clearing on a null target, with no registered printers, or when
			// validation gives null, keeping the old depths.
			if (oTargetPrinter == null)
			{
				return;
			}

			// 登録SATO機がなければ
			if (!Manager.Printer.HasPrinters)
			{
				return;
			}

			// データベースに登録されているSATO機の情報で、SATO機のオブジェクトを作成し、配列で渡す
			Printer[] oPrinters = Manager.Printer.Printers.ValidatePrinters();
			if (oPrinters == null)
			{
				return;
			}

			// The old selection is kept so that its Depth value can be looked up in the rebuilt
			// list.
			Depths oOldDepths = LayoutTargetPrinterDepths;
			LayoutTargetPrinterDepthsList.Clear();

			// 「-」の場合、取得していないのですべて取得(順番関係なく)
			if (oTargetPrinter.IsNotSpecified)
			{
				// For the not-specified entry, depths of all printers are merged in the order
				// printers and depths appear, deduplicated by Depth. Unlike speeds, no sort
				// follows.
				foreach (Printer p in oPrinters.ToList())
				{
					foreach (Depths oDepth in p.PrinterInfo.Depths.ToList())
					{
						// 同じ値がなければ追加
						if (!LayoutTargetPrinterDepthsList.ToList().Any(o => string.Equals(o.Depth, oDepth.Depth)))
						{
							LayoutTargetPrinterDepthsList.Add(oDepth);
						}
					}
				}
			}
			else
			{
				// 現在表示中のレイアウトプリンターで作成
				var oPrinter = oPrinters.FirstOrDefault(p => string.Equals(p.PrinterInfo.Device.Model, oTargetPrinter.Model));
				// For a real target, depths are also deduplicated by Depth, so a printer listing
				// the same depth twice shows it once.
				if (oPrinter != null)
				{
					foreach (Depths oDepth in oPrinter.PrinterInfo.Depths.ToList())
					{
						// 同じ値がなければ追加
						if (!LayoutTargetPrinterDepthsList.ToList().Any(o => string.Equals(o.Depth, oDepth.Depth)))
						{
							LayoutTargetPrinterDepthsList.Add(oDepth);
						}
					}
				}
			}

			// Restoring follows the same rules as for speeds, matched on Depth.
			if (m_bIsLayoutSettingsInitialized && LayoutTargetPrinterDepthsList.Count > 0 && oOldDepths != null)
			{
				var oDepths = LayoutTargetPrinterDepthsList.FirstOrDefault(o => string.Equals(o.Depth, oOldDepths.Depth));
				// Without a matching Depth, the first entry of the rebuilt list is selected.
				LayoutTargetPrinterDepths = oDepths ?? LayoutTargetPrinterDepthsList[0];
			}
		}

		/// <summary>
		/// 変換先現在指定しているレイアウトプリンター情報から濃度レンジ情報を作成します。
		/// </summary>
		private void CreateLayoutPrinterDepthRanges(TargetPrinter oTargetPrinter)
		{
			// Same driver setting as the other layout builders.
			if (Manager.Printer.EnablePrinterDriver)
			{
				// プリンタードライバの列挙状態を無効に変更
				Manager.Printer.EnablePrinterDriver = false;
			}

			// The same three early returns keep the old ranges and selection untouched.
			if (oTargetPrinter == null)
			{
				return;
			}

			// 登録SATO機がなければ
			if (!Manager.Printer.HasPrinters)
			{
				return;
			}

			// データベースに登録されているSATO機の情報で、SATO機のオブジェクトを作成し、配列で渡す
			Printer[] oPrinters = Manager.Printer.Printers.ValidatePrinters();
			if (oPrinters == null)
			{
				return;
			}

			// The old range selection is kept so that it can be matched by Range after the
			// rebuild.
			DepthRanges oOldDepthRanges = LayoutTargetPrinterDepthRanges;
			LayoutTargetPrinterDepthRangesList.Clear();

			// 「-」の場合、取得していないのですべて取得(順番関係なく)
			if (oTargetPrinter.IsNotSpecified)
			{
				// Ranges of all printers are merged and deduplicated by Range text. No sort
				// follows.
				foreach (Printer p in oPrinters.ToList())
				{
					foreach (DepthRanges oDepthRange in p.PrinterInfo.DepthRanges.ToList())
					{
						// 同じ値がなければ追加
						if (!LayoutTargetPrinterDepthRangesList.ToList().Any(o => string.Equals(o.Range, oDepthRange.Range)))
						{
							LayoutTargetPrinterDepthRangesList.Add(oDepthRange);
						}
					}
				}
			}
			else
			{
				// 現在表示中のレイアウトプリンターで作成
				var oPrinter = oPrinters.FirstOrDefault(p => string.Equals(p.PrinterInfo.Device.Model, oTargetPrinter.Model));
				// A real target's ranges are deduplicated by Range as well. No match leaves the
				// list empty.
				if (oPrinter != null)
				{
					foreach (DepthRanges oDepth in oPrinter.PrinterInfo.DepthRanges.ToList())
					{
						// 同じ値がなければ追加
						if (!LayoutTargetPrinterDepthRangesList.ToList().Any(o => string.Equals(o.Range, oDepth.Range)))
						{
							LayoutTargetPrinterDepthRangesList.Add(oDepth);
						}
					}
				}
			}

			// The selection is restored by Range only after initialization and only when an
			// earlier selection exists.
			if (m_bIsLayoutSettingsInitialized && LayoutTargetPrinterDepthRangesList.Count > 0 && oOldDepthRanges != null)
			{
				var oDepths = LayoutTargetPrinterDepthRangesList.FirstOrDefault(o => string.Equals(o.Range, oOldDepthRanges.Range));
				// Without a matching Range, the first entry is chosen.
				LayoutTargetPrinterDepthRanges = oDepths ?? LayoutTargetPrinterDepthRangesList[0];
			}
		}

		/// <summary>
		/// 変換先候補のカラープリンターを作成し、プロパティのリストへ保存します。
		/// </summary>
		private void CreateTargetColorPrinterItems()
		{
			// Unlike the other builders, driver enumeration is switched on before reading, and it
			// stays on afterwards.
			if (!Manager.Printer.EnablePrinterDriver)
			{
				// プリンタードライバの列挙状態を有効に変更
				Manager.Printer.EnablePrinterDriver = true;
			}

			// プリンター情報
			Printer[] oPrinters = null;

			// 登録カラー機がなければ
			if (!Manager.Printer.HasPrinters)
			{
				// Without registered printers the color list is left unchanged.
				return;
			}

			// データベースに登録されているカラー機の情報で、カラー機のオブジェクトを作成し、配列で渡す
			oPrinters = Manager.Printer.Printers.ValidatePrinters();

			if (oPrinters != null)
			{
				foreach (Printer dt in oPrinters)
				{
					// Adds to the backing field directly. ColorTargetPrinters returns this same
					// list.
					this.m_oColorTargetPrinter.Add(new TargetPrinter(dt.PrinterInfo.Device.Model, dt.BasicInfo.Name.ToString(), false));
				}
			}
		}

		/// <summary>
		/// 変換先プリンターにプリンター情報を保存します。
		/// </summary>
		private Printer[] SetPrinters()
		{
			// プリンター情報
			Printer[] oPrinters = null;

			// 登録プリンタがなければ
			if (!Manager.Printer.HasPrinters)
			{
				// Null, not an empty array, when nothing is registered. ConvertPrinterItems takes
				// this result as it is.
				return null;
			}

			// データベースに登録されているプリンタの情報で、プリンタのオブジェクトを作成し、配列で渡す
			oPrinters = Manager.Printer.Printers.ValidatePrinters();

			// The validated array is returned unchanged. A null result also gives null.
			if (oPrinters != null)
			{
				return oPrinters;
			}

			return null;
		}

		#region ログ出力

		/// <summary>
		/// コンバート結果を出力します。
		/// </summary>
		/// <param name="sFilePath">ファイルの絶対パス</param>
		/// <param name="sStatus">ステータス</param>
		private void OutPutLog(string sFileFullPath, string sConvertStatus)
		{
			// The time is taken at the call. The file path goes into EventName and the status text
			// into EventType. The completion handler passes an empty path for its
			// nothing-converted entry.
			Manager.Log.Add(new LogData { Time = System.DateTime.Now, EventName = sFileFullPath, EventType = sConvertStatus });
		}

		/// <summary>
		/// コンバート開始時の情報を出力します。
		/// </summary>
		private void OutPutConvertStartLog()
		{
			// コンバート開始時刻
			var oNow = System.DateTime.Now;

			// 出力：コンバート情報
			Manager.Log.Add(new LogData() { Time = oNow, EventName = Manager.Convert.GetString("LogFile.ConvertInfo") });

			// 出力：検索フォルダ
			Manager.Log.Add(new LogData() { Time = oNow, EventName = string.Format(Manager.Convert.GetString("LogFile.ConvertFolder"), this.m_sSearchBaseFolder) });

			// 出力：コンバート先SATO機
			if (this.IsConvertTargetPrinter == true)
			{
				// All start entries share one timestamp. TargetPrinter is formatted through its
				// ToString, while the other printer uses BasicInfo.Name, which needs a non-null
				// ConvertPrinter, as ConvertStartCanExecute requires.
				Manager.Log.Add(new LogData() { Time = oNow, EventName = string.Format(Manager.Convert.GetString("LogFile.TargetPrinter"), this.TargetPrinter) });

				// 出力：コンバート先プリンタ
				Manager.Log.Add(new LogData() { Time = oNow, EventName = string.Format(Manager.Convert.GetString("LogFile.ConvertPrinter"), this.ConvertPrinter.BasicInfo.Name.ToString()) });
			}
		}
		#endregion ログ出力

		/// <summary>
		/// SATO機用現在指定している入力インタフェース情報から、カラー機用の入力インタフェース情報を作成します。
		/// </summary>
		/// <param name="oInputSettings">入力インタフェース</param>
		/// <param name="GetString">入力情報文字列取得アクション</param>
		/// <param name="oLog">ログ</param>
		/// <returns></returns>
		private void ConvertTelriviaToColorInput(InputSettings oInputSettings, Func<string, string> GetString, ref List<string> oLog)
		{
			// A null log is replaced before anything else, and the ref parameter hands the new
			// list back, so the caller holds a list even when oInputSettings is null.
			if (oLog == null)
			{
				oLog = new List<string>();
			}

			if (oInputSettings == null)
			{
				return;
			}

			// カラー機で使用できない印刷動作設定を無効にする
			if (oInputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType != EnumSortingMarkCutType.Disable)
			{
				// The sort mark cut type is set to Disable only when it differs, and only then is
				// a message added. An input that already has it disabled adds no line for it.
				oInputSettings.PrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.Disable;
				if (oLog != null)
				{
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C3")));
				}
			}
			if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput)
			{
				// Header output is forced off, and the change is logged only when it
				// actually changed.
				oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput = false;
				if (oLog != null)
				{
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C4")));
				}
			}
			if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput)
			{
				// Tail output is forced off, and the change is logged only when it actually
				// changed.
				oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput = false;
				if (oLog != null)
				{
					oLog.Add(string.Format(GetString("LayoutConversionLog.#C5")));
				}
			}
		}

		/// <summary>
		/// コンバート先レイアウトプリンタープロパティの設定値からコンバートを実行する現在のレイアウトプリンタープロパティを
		/// 初期化を行います。
		/// </summary>
		/// <param name="oTargetPrinter"></param>
		private void InitializeLayoutConvertItems(TargetPrinter oTargetPrinter)
		{
			// A null target returns before the driver setting is saved, so nothing changes at all.
			if (oTargetPrinter == null)
			{
				return;
			}

			// プリンタードライバの列挙状態を待避
			var bTemp = Manager.Printer.EnablePrinterDriver;

			// 速度/濃度/濃度レンジは指定しているプリンタによりリストの再構成を行う
			this.CreateLayoutPrinterSpeeds(oTargetPrinter);
			// The three builders run first. Each may switch EnablePrinterDriver off, and the value
			// saved above is put back at the end.
			this.CreateLayoutPrinterDepths(oTargetPrinter);
			this.CreateLayoutPrinterDepthRanges(oTargetPrinter);

			// センサー種類は指定しているプリンタによりリストの再構成を行う
			var oOldSensorTypes = SensorTypeItem;
			// A complete item list for every EnumSensorTypes value is built on each call.
			// SensorTypeItems is then cleared in place, so it must already hold a collection.
			var oSensorTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumSensorTypes));
			this.SensorTypeItems.Clear();

			// リストの構成により、初期化を行う
			if (!m_bIsLayoutSettingsInitialized)
			{
				// リストの先頭を表示を更新する
				if (LayoutTargetPrinterSpeedsList != null && LayoutTargetPrinterSpeedsList.Count > 0)
				{
					// On the first run, each non-empty list gets its first entry selected, with no
					// attempt to keep earlier values.
					LayoutTargetPrinterSpeeds = LayoutTargetPrinterSpeedsList[0];
				}
				if (LayoutTargetPrinterDepthsList != null && LayoutTargetPrinterDepthsList.Count > 0)
				{
					LayoutTargetPrinterDepths = LayoutTargetPrinterDepthsList[0];
				}
				if (LayoutTargetPrinterDepthRangesList != null && LayoutTargetPrinterDepthRangesList.Count > 0)
				{
					LayoutTargetPrinterDepthRanges = LayoutTargetPrinterDepthRangesList[0];
				}

				//印字位置（横）設定タイプリスト初期化
				//印字位置（縦）設定タイプリスト初期化
				//センサー種類リスト初期化
				//センサー幅リスト初期化
				//用紙サイズリスト初期化
				//MLファイル形式リスト初期化
				//MLファイルバージョンリスト初期化
				PrintOffsetHTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertPrintOffsetType));
				// Both offset type lists are created from the same enum but as separate lists, so
				// each has its own items.
				PrintOffsetVTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertPrintOffsetType));

				//センサー種類リストの初期化は先に行う
				foreach (var item in oSensorTypeItems)
				{
					// On the first run the full sensor list is added here, before its first entry
					// is selected further down.
					this.SensorTypeItems.Add(item);
				}

				// Sensor kind and paper size use the same enum, each in its own list.
				this.SensorKindItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertSendType));

				this.PaperSizeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertSendType));

				// Format and version lists come from DisplayStringAttributeApp, while the other
				// lists come from DisplayStringAttributeDesign.
				MLFileFormatItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileFormat));

				// This assigns the version list directly. No format item is selected here, so the
				// MLFileFormatItem setter and its version reload do not run.
				MLFileVersionItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumMLFileVersion));

				// Index 0 of each newly created list becomes the selection, which assumes that
				// none of these lists is empty.
				PrintOffsetHTypeItem = PrintOffsetHTypeItems[0];
				PrintOffsetVTypeItem = PrintOffsetVTypeItems[0];
				SensorTypeItem = SensorTypeItems[0];
				this.SensorKindItem = this.SensorKindItems[0];
				this.PaperSizeItem = this.PaperSizeItems[0];
			}

			//センサー種類リスト初期化
			//センサー種類リストの初期化は「-」の場合はすべて表示とする
			if (!oTargetPrinter.IsNotSpecified)
			{
				//SATO機の検出
				Printer oTelriviaPrinter = GetTelriviaPrinters().FirstOrDefault(p => string.Equals(p.BasicInfo.Model, oTargetPrinter.Model));
				// Printers are matched on BasicInfo.Model here, while the speed and depth builders
				// match PrinterInfo.Device.Model. When nothing matches on a later run, the sensor
				// list stays empty, and the restore step below is skipped because its count is
				// zero.
				if (oTelriviaPrinter != null)
				{
					bool Imark = oTelriviaPrinter.PrinterInfo.Sensor.IMarkLabel;
					bool GapLabel = oTelriviaPrinter.PrinterInfo.Sensor.GapLabel;
					bool CenterHoleTag = oTelriviaPrinter.PrinterInfo.Sensor.CenterHoleTag;
					bool SideHoleTag = oTelriviaPrinter.PrinterInfo.Sensor.SideHoleTag;
					bool RoundRectTag = oTelriviaPrinter.PrinterInfo.Sensor.RoundRectTag;
					bool IMarkTag = oTelriviaPrinter.PrinterInfo.Sensor.IMarkTag;
					bool GapLabel2 = oTelriviaPrinter.PrinterInfo.Sensor.GapLabel2;
					bool GapLabel3 = oTelriviaPrinter.PrinterInfo.Sensor.GapLabel3;
					bool GapLabel4 = oTelriviaPrinter.PrinterInfo.Sensor.GapLabel4;
					bool JournalLabel = oTelriviaPrinter.PrinterInfo.Sensor.JournalLabel;

					// Null is passed as the ML file, so GapLabel2 to GapLabel4 are kept when the
					// printer supports them, and JournalLabel is never kept, because
					// SupportsSensor accepts it only for a given file.
					var oSensorItems = oSensorTypeItems.Where(i =>
					{
						EnumSensorTypes eType;
						var bObject = i.Tag;
						if (bObject is EnumSensorTypes)
						{
							eType = (EnumSensorTypes)bObject;
							return this.SupportsSensor(oTelriviaPrinter, eType, null);
						}
						// Items whose Tag is not an EnumSensorTypes are left out.
						return false;
					}).ToList<ComboBoxEditItem>();

					foreach (var item in oSensorItems)
					{
						this.SensorTypeItems.Add(item);
					}
				}
			}
			else if(m_bIsLayoutSettingsInitialized)
            {
				// After initialization, the not-specified entry offers every sensor type again. On
				// the first run they were already added in the block above.
				foreach (var item in oSensorTypeItems)
				{
					this.SensorTypeItems.Add(item);
				}
			}

			// The previous sensor selection is looked up by its enum value. Example: an old
			// GapLabel selection with a new printer lacking GapLabel falls back to the first
			// listed type.
			if (m_bIsLayoutSettingsInitialized && this.SensorTypeItems.Count > 0 && oOldSensorTypes != null)
			{
				// センサー種類を更新する
				var oSensorType = this.SensorTypeItems.FirstOrDefault(o =>
				{
					EnumSensorTypes eType;
					var bObject = o.Tag;
					if (bObject is EnumSensorTypes)
					{
						eType = (EnumSensorTypes)bObject;
						bObject = oOldSensorTypes.Tag;
						if (bObject is EnumSensorTypes)
						{
							EnumSensorTypes eOldType = (EnumSensorTypes)bObject;
							return (eType == eOldType);
						}
					}
					return false;
				});
				// センサー種類を更新する
				SensorTypeItem = (oSensorType != null ? oSensorType : this.SensorTypeItems[0]);
			}

			// プリンタードライバの列挙状態を元に戻す
			Manager.Printer.EnablePrinterDriver = bTemp;
		}

		/// <summary>
		/// 同じプロパティの値を持つこのオブジェクトのクローンを作成します。
		/// </summary>
		/// <returns>同じプロパティの値を持つこのオブジェクトのクローン</returns>
		private PrinterConvertViewModel CloneThis()
		{
			// The object initializer goes through the public setters in this order, so the clone
			// runs the same notifications and side effects as normal edits. Item lists are not
			// copied, except the version list that the MLFileFormatItem setter builds when the
			// format Tag is an EnumMLFileFormat, and MLFileVersionItem is set after it so the
			// copied version survives.
			var oClone = new PrinterConvertViewModel()
			{
				ConvertTarget = this.ConvertTarget,
				TargetPrinterType = this.TargetPrinterType,
				ConvertPrinterType = this.ConvertPrinterType,
				TargetPrinter = this.TargetPrinter,
				ConvertPrinter = this.ConvertPrinter,
				ConvertWindowsFont = this.ConvertWindowsFont,
				LayoutTargetPrinter = this.LayoutTargetPrinter,
				IsPrintSpeed = this.IsPrintSpeed,
				IsPrintDepth = this.IsPrintDepth,
				IsPrintOffsetH = this.IsPrintOffsetH,
				IsPrintOffsetV = this.IsPrintOffsetV,
				IsSensorType = this.IsSensorType,
				IsSensorKind = this.IsSensorKind,
				IsPaperSize = this.IsPaperSize,
				IsMLFileVersion = this.IsMLFileVersion,
				LayoutTargetPrinterSpeeds = this.LayoutTargetPrinterSpeeds,
				LayoutTargetPrinterDepths = this.LayoutTargetPrinterDepths,
				LayoutTargetPrinterDepthRanges = this.LayoutTargetPrinterDepthRanges,
				PrintOffsetHTypeItem = this.PrintOffsetHTypeItem,
				PrintOffsetVTypeItem = this.PrintOffsetVTypeItem,
				PrintOffsetH = this.PrintOffsetH,
				PrintOffsetV = this.PrintOffsetV,
				SensorTypeItem = this.SensorTypeItem,
				SensorKindItem = this.SensorKindItem,
				PaperSizeItem = this.PaperSizeItem,
				IsDefaultPrinter = this.IsDefaultPrinter,
				DefaultPrinterItem = this.DefaultPrinterItem,
				MLFileFormatItem = this.MLFileFormatItem,
				MLFileVersionItem = this.MLFileVersionItem,
				IsUpdateGlobalInputItems = this.IsUpdateGlobalInputItems,
			};
			// The clone refers to the same printer, speed, depth and combo item objects as this
			// instance.
			return oClone;
		}
		#endregion 内部メソッド

		#region 判定

		/// <summary>
		/// 該当のセンサータイプがサポートされているかどうか判別する
		/// </summary>
		/// <param name="oPrinter">判別するプリンタ</param>
		/// <param name="eSensorType">判別対象のセンサータイプ</param>
		/// <param name="oMLFile">対象のMLファイル</param>
		/// <returns>サポートされていればTrue</returns>
		private bool SupportsSensor(Printer oPrinter, EnumSensorTypes eSensorType, MLFile oMLFile)
		{
			// Each type is tested against one flag of PrinterInfo.Sensor. A type whose flag is
			// off, or any type not listed below, gives false.
			if (oPrinter == null) throw new ArgumentNullException("oPrinter");

			// 反射射型ギャップセンサ
			if (eSensorType == EnumSensorTypes.IMarkLabel && oPrinter.PrinterInfo.Sensor.IMarkLabel) return true;

			// ギャップセンサ
			if (eSensorType == EnumSensorTypes.GapLabel && oPrinter.PrinterInfo.Sensor.GapLabel) return true;

			// 中央穴
			if (eSensorType == EnumSensorTypes.CenterHoleTag && oPrinter.PrinterInfo.Sensor.CenterHoleTag) return true;

			// サイド穴
			if (eSensorType == EnumSensorTypes.SideHoleTag && oPrinter.PrinterInfo.Sensor.SideHoleTag) return true;

			// 凸部
			if (eSensorType == EnumSensorTypes.RoundRectTag && oPrinter.PrinterInfo.Sensor.RoundRectTag) return true;

			// Iマーク
			if (eSensorType == EnumSensorTypes.IMarkTag && oPrinter.PrinterInfo.Sensor.IMarkTag) return true;

			// ギャップセンサ２
			// レイアウトの場合は使用しない
			if (eSensorType == EnumSensorTypes.GapLabel2 && oPrinter.PrinterInfo.Sensor.GapLabel2)
			{
				// GapLabel2 is refused only when a file is given and IsMLV5Layout is true. With no
				// file it is allowed.
				if (oMLFile != null && oMLFile.IsMLV5Layout())
				{
					return false;
				}
				return true;
			}

			// ギャップセンサ３
			// レイアウトの場合は使用しない
			if (eSensorType == EnumSensorTypes.GapLabel3 && oPrinter.PrinterInfo.Sensor.GapLabel3)
			{
				// Same rule as GapLabel2: refused only for a given file where IsMLV5Layout is
				// true.
				if (oMLFile != null && oMLFile.IsMLV5Layout())
				{
					return false;
				}
				return true;
			}

			// ギャップセンサ４
			// レイアウトの場合は使用しない
			if (eSensorType == EnumSensorTypes.GapLabel4 && oPrinter.PrinterInfo.Sensor.GapLabel4)
			{
				// Same rule as GapLabel2 and GapLabel3.
				if (oMLFile != null && oMLFile.IsMLV5Layout())
				{
					return false;
				}
				return true;
			}

			// ノッチセンサー（フェルトペンセンサー）
			// レイアウトの場合は使用しない
			// 6.3.2.0以降のMLファイルの場合に使用する
			if (eSensorType == EnumSensorTypes.JournalLabel && oPrinter.PrinterInfo.Sensor.JournalLabel)
			{
				// JournalLabel is the only type that needs a file. A null file, or a file for
				// which IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, false) is false, gives
				// false.
				if (oMLFile != null && oMLFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, false))
				{
					return true;
				}
				return false;
			}

			// その他はFalseを返す
			return false;
		}


		#endregion 判定

		#region プロパティ更新

		/// <summary>
		/// 指定オブジェクトのプロパティに値を設定します。
		/// </summary>
		/// <param name="oObject">オブジェクト</param>
		/// <param name="sExpressionName">プロパティ名</param>
		/// <param name="oValue">値</param>
		private object SetPropValue(object oObject, string sExpressionName, object oValue)
		{
			// A null object or value returns null without changing anything. sExpressionName is
			// split on dots into property names.
			if (oObject == null || oValue == null)
			{
				return null;
			}
			Type oObjectType = oObject.GetType();
			PropertyInfo oPropertyInfo;

			// Example: "A.B" finds property A on the object's type, replaces the object with A's
			// value, then sets B on that value.
			String[] oNames = sExpressionName.Split('.');
			foreach (String sName in oNames)
			{
				//対象オブジェクトのプロパティをStringから探す
				oPropertyInfo = oObjectType.GetProperty(sName);

				//見つからなければ例外を出す
				if (oPropertyInfo == null)
				{
					// An unknown name throws InvalidPropertyNameException instead of returning
					// null.
					throw new InvalidPropertyNameException();
				}

				// 対象オブジェクトのプロパティの型で上書き
				oObjectType = oPropertyInfo.PropertyType;

				if (oPropertyInfo == null)
				{
					return null;
				}

				//プロパティ名の配列の最後は見つけたプロパティの「値」を指定する
				if (Array.IndexOf(oNames, sName) == oNames.Length - 1)
				{
					// 該当プロパティの型を取得
					Type oValueType = oPropertyInfo.PropertyType;
					// 値がEnum型の場合は、該当Enum型に対して、値に対応するEnum値を取得
					if (oValueType.IsEnum)
					{
						// For an enum property the value's text is parsed case-insensitively, so
						// "disable" gives EnumSortingMarkCutType.Disable, and the result is then
						// converted to the property type.
						oValue = Enum.Parse(oValueType, oValue.ToString(), true);
					}
					// 該当プロパティの型に、その上で該当のパラメータの値をキャストする
					oPropertyInfo.SetValue(oObject, System.Convert.ChangeType(oValue, oValueType));
				}
				else
				{
					//プロパティを見つけプロパティのオブジェクトを差し替える
					oObject = oPropertyInfo.GetValue(oObject, null);
				}
			}
			// Returns the object that owns the last property, not the value that was set. For a
			// single name this is the object passed in.
			return oObject;
		}

		#endregion プロパティ更新

		#region プロパティ編集

		/// <summary>
		/// 変換先プリンター
		/// </summary>
		private void UpdateLayoutTargetPrinter()
		{
			// This assumes MLFileFormatItem is set, and a null LayoutTargetPrinter leaves nothing
			// to update. With no version selected, the newest is used, as in
			// LayoutTelriviaTargetPrinters.
			if (this.LayoutTargetPrinter == null)
			{
				// Without a layout target nothing is looked up or changed.
				return;
			}
			// MLFileFormatItem must be set, since its Tag is cast without a check.
			EnumMLFileFormat eMLFileFormat = (EnumMLFileFormat)MLFileFormatItem.Tag;
			int nMLFileVersion = MLFileVersionItem != null ? (int)(EnumMLFileVersion)MLFileVersionItem.Tag : (int)MLFileVersionItems.Last().Tag;
			// The model is mapped to the printer that this format and version call for. A null
			// result or a missing BasicInfo keeps the current target.
			Printer oNewPrinter = TELRIVIA.MLV5.Common.File.Library.ConvertTelriviaPrinter(this.LayoutTargetPrinter.Model, eMLFileFormat, nMLFileVersion);
			if (oNewPrinter == null || oNewPrinter.BasicInfo == null)
			{
				return;
			}

			// Only a different model changes the selection. If LayoutTargetPrinterItems holds no
			// entry with that model, FirstOrDefault gives null and the layout target becomes null.
			if (LayoutTargetPrinter.Model != oNewPrinter.BasicInfo.Model)
			{
				this.LayoutTargetPrinter = this.LayoutTargetPrinterItems.Where(oTargetPrinter => oTargetPrinter.Model == oNewPrinter.BasicInfo.Model).FirstOrDefault();
			}
		}
		#endregion プロパティ編集

		#region プロパティ変更

		/// <summary>
		/// プロパティ変更時の処理を行います。
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">PropertyChangedイベント</param>
		private void PrinterConvertViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only three groups of property names cause work here. Every other notification falls
			// through to the default case.
			switch (e.PropertyName)
			{
				case "TargetPrinterType":
					// コンバート元プリンター種類によりリストを切り替える
					if (this.TargetPrinterType == EnumDeviceType.TelriviaPrinter)
					{
						// Any type other than TelriviaPrinter, not only ColorPrinter, selects the
						// color list. Both branches hand over the shared list objects themselves.
						this.TargetPrinterItems = this.TelriviaTargetPrinters;
					}
					else
					{
						this.TargetPrinterItems = this.ColorTargetPrinters;
					}
					break;
				case "ConvertPrinterType":
					// 変換先プリンター種類によりプリンタードライバの列挙状態を切り替える
					if (this.ConvertPrinterType == EnumDeviceType.TelriviaPrinter)
					{
						// The driver setting is switched before SetPrinters runs, so the printer
						// read that follows uses the new setting.
						Manager.Printer.EnablePrinterDriver = false;
					}
					else
					{
						Manager.Printer.EnablePrinterDriver = true;
					}
					// ConvertPrinterItems is replaced, possibly with null, and ConvertPrinter
					// keeps its previous value.
					this.ConvertPrinterItems = this.SetPrinters();
					break;
				// All three names lead to the same refresh. A format change can also set
				// MLFileVersionItem through its setter, so when both notifications reach this
				// handler the refresh runs twice.
				case "IsMLFileVersion":
				case "MLFileFormatItem":
				case "MLFileVersionItem":
					// レイアウト変換先プリンターを更新する
					this.LayoutTargetPrinterItems = this.LayoutTelriviaTargetPrinters;
					// The list is refreshed before UpdateLayoutTargetPrinter, so its model lookup
					// searches the entries filtered for the current format and version.
					this.UpdateLayoutTargetPrinter();
					break;
				default:
					break;
			}
		}

		#endregion プロパティ変更

		#region レイアウトお客様用更新

		/// <summary>
		/// 変数の機能定義変更文字列取得
		/// 個数変更等行わず、整形可能な内容をメッセージ内容として返します。
		/// </summary>
		/// <param name="oVariable">判別する変数オブジェクト</param>
		/// <returns>新しい機能定義に整形した場合のメッセージ内容</returns>
		/// <remarks>
		/// </remarks>
		private string GetBaseConversionFunctionCompatibleLog(VariableItem oVariable)
		{
			// The result stays empty unless the variable is a Calculate type whose Expression
			// setting has non-empty expression text.
			string sLog = string.Empty;
			//変数タイプが式、計算設定、計算タイプが演算、計算設定項目の式がNotEmptyの場合
			if (oVariable.Type == EnumVariableType.Calculate && oVariable.CalculateSettings != null && oVariable.CalculateSettings.CalculateType == EnumCalculateType.Expression && oVariable.CalculateSettings.ExpressionSettings != null && !string.IsNullOrEmpty(oVariable.CalculateSettings.ExpressionSettings.Expression))
			{
				string sFunction = string.Empty;
				//トークンに機能定義が残っていないか判別
				foreach (var item in oVariable.CalculateSettings.ExpressionSettings.Operators)
				{
					//オペレーターの場合かつNotEmpty
					if (item.TokenClass == EnumTokenClass.OPERATOR && !string.IsNullOrEmpty(item.Token))
					{
						//機能定義を含んでいた場合
						foreach (var token in Library.FunctionCompatibleVer6)
						{
							// Each operator token is tested against Library.FunctionCompatibleVer6
							// in order, and only the first contained entry is recorded for that
							// token. Example: tokens matching entries a, b, then a again give "a,
							// b".
							if (item.Token.Contains(token))
							{
								//," "で区切って、今回変更する機能を追加
								sFunction = !string.IsNullOrEmpty(sFunction) ? (sFunction.Contains(token) ? sFunction : sFunction + ", " + token) : token;
								// Breaking here keeps one entry per token, even if the token
								// contains several entries.
								break;
							}
						}
					}
				}
				//機能定義が残っていた場合
				if (!string.IsNullOrEmpty(sFunction))
				{
					//#L14の項目通りメッセージを作成
					sLog = string.Format(Manager.Convert.GetString("LayoutConversionLog.#L14-1", oVariable.Name, sFunction));
				}
			}
			// An empty string means no entry of FunctionCompatibleVer6 was found, so the caller
			// has nothing to log.
			return sLog;
		}


		/// <summary>
		/// 入力オブジェクトの機能定義変更文字列取得
		/// </summary>
		/// <param name="oInputObject"></param>
		/// <returns></returns>
		private string GetBaseConversionFunctionCompatibleLog(InputObject oInputObject)
		{
			// The scan is the same as in the variable overload, but the expression comes from the
			// edit display settings, and only when edit display is on, the edit type is Expression
			// and EditTypeSettings is an ExpressionSettings.
			string sLog = string.Empty;
			//編集表示設定があり、編集タイプが式設定の場合
			if ((oInputObject as Input).EditDisplaySettings != null && (oInputObject as Input).EditDisplaySettings.IsEditDisplay
				//入力属性が設定された場合用の処理
				&& (oInputObject as Input).EditDisplaySettings.EditType == EnumEditType.Expression)
			{
				ExpressionSettings oExpressionSetting = (oInputObject as Input).EditDisplaySettings.EditTypeSettings as ExpressionSettings;
				if (oExpressionSetting != null)
				{
					string sFunction = string.Empty;
					//トークンに機能定義が残っていないか判別
					foreach (var item in oExpressionSetting.Operators)
					{
						//オペレーターの場合かつNotEmpty
						if (item.TokenClass == EnumTokenClass.OPERATOR && !string.IsNullOrEmpty(item.Token))
						{
							//機能定義を含んでいた場合
							foreach (var token in Library.FunctionCompatibleVer6)
							{
								// Same first-match rule per token as in the variable overload. The
								// message uses the #L14-2 key and the input's Name.
								if (item.Token.Contains(token))
								{
									//," "で区切って、今回変更する機能を追加
									sFunction = !string.IsNullOrEmpty(sFunction) ? (sFunction.Contains(token) ? sFunction : sFunction + ", " + token) : token;
									break;
								}
							}
						}
					}
					//機能定義が残っていた場合
					if (!string.IsNullOrEmpty(sFunction))
					{
						//#L14の項目通りメッセージを作成
						sLog = string.Format(Manager.Convert.GetString("LayoutConversionLog.#L14-2", (oInputObject as Input).Name, sFunction));
					}
				}
			}

			// Empty when edit display is off, when no ExpressionSettings exists, or when no listed
			// entry was found.
			return sLog;
		}
		#endregion レイアウトお客様用更新

		#endregion コンバート

		#region 非同期処理

		#region レイアウト

		/// <summary>
		/// 検索処理の完了通知
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">RunWorkerCompletedイベントOverRide</param>
		protected override void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Editing is turned on only after the base completion has run. This pairs with turning
			// it off in SearchStartExecute.
			base.SearchWorker_RunWorkerCompleted(sender, e);
			// Editing is turned on in every case, also when the search found no files.
			Manager.Window.EditingChangeConvertList(true);
		}

		/// <summary>
		/// 検索処理の途中経過通知
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">ProgressChangedイベントOverRide</param>
		protected override void SearchWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// 途中経過通知されたファイルパスを取得
			string sFilePath = e.UserState as string;
			// Only string user states are taken as found file paths. Any other state is ignored.
			if (sFilePath != null)
			{
				// 処理待機中の状態にセット
				ConvertList.AddItem(sFilePath);
			}
		}
		#endregion レイアウト
		#region プリンター段取り

		/// <summary>
		/// コンバート処理の完了通知
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">RunWorkerCompletedイベントOverRide</param>
		protected override void ConvertWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The base completion runs first, and then each file's final status is inspected.
			base.ConvertWorker_RunWorkerCompleted(sender, e);

			// A file counts as converted when its status is neither ConvertedError nor NotCovered,
			// so OK, warning, information and Converting all count. Example: two NotCovered files
			// and one ConvertedWarn give true and no message.
			bool bExistsConvert = false;
			// Every file is inspected even after a converted one is found, but the result is the
			// same.
			foreach (var oConvertFile in this.ConvertList)
			{
				// 変換を実施したファイルがある場合
				if (oConvertFile.ConvertStatus != EnumConvertStatus.ConvertedError &&
					oConvertFile.ConvertStatus != EnumConvertStatus.NotCovered)
				{
					bExistsConvert = true;
				}
			}

			// 変換対象が存在しない場合、メッセージを表示
			if (!bExistsConvert && !e.Cancelled)
			{
				// The message and its log entry appear only when nothing converted and the worker
				// was not cancelled. The log is shown and editing is turned on again in every
				// case.
				MessageBoxBase.ShowInformationLevelMessage(Manager.Convert.GetString("Message.I_NotExistConvertTarget"), MessageBoxButton.OK, null, "#AppName#");

				// The log entry has an empty path, because it describes the whole run rather than
				// one file.
				this.OutPutLog("", Manager.Convert.GetString("StsNotExist.log"));
			}

			// ログを表示
			Manager.Log.ViewModel.ShowLog();

			// 検索結果の編集を可能状態にもどす
			Manager.Window.EditingChangeConvertList(true);
		}

		/// <summary>
		/// コンバート処理の途中経過通知
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">ProgressChangedイベントOverRide</param>
		protected override void ConvertWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// 途中経過通知された状態を取得
			var oConvertProgress = e.UserState as ConvertProgress;
			// Other state objects are ignored before the grid focus moves.
			if (oConvertProgress == null)
			{
				return;
			}
			// リスト先頭位置に表示させる
			Manager.Window.SetGridForcus(oConvertProgress.ConvertItem);

			// Start and EndOK set the status directly. EndError first stores a detail text and
			// then picks a status by error cause.
			switch (oConvertProgress.Status)
			{
				case EnumProgressStatus.Start:
					// 変換中の状態にセット
					oConvertProgress.ConvertItem.ConvertStatus = EnumConvertStatus.Converting;
					break;
				case EnumProgressStatus.EndOK:
					// 変換完了の状態にセット
					oConvertProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedOK;
					break;
				case EnumProgressStatus.EndError:
					// コンバート状態詳細
					oConvertProgress.ConvertItem.StatusDetail = Manager.Convert.GetStatusDetailString(oConvertProgress.ErrorCause, oConvertProgress.ConvertErrorMessage);
					// エラーの場合
					switch (oConvertProgress.ErrorCause)
					{
						// プリンター段取り関連の定義書きこみエラー
						case EnumProgressErrorCause.E_OutPathError:
						// File open, save and output path errors give ConvertedError, one of the
						// two statuses the completion handler treats as not converted.
						case EnumProgressErrorCause.E_FileOpen:
						case EnumProgressErrorCause.E_FileSave:
							oConvertProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedError;
							break;
						// プリンター段取り関連の変換
						case EnumProgressErrorCause.ColorDesignSettingConvert:
						case EnumProgressErrorCause.ColorDesignSettingConvert2:
						case EnumProgressErrorCause.PrintAreaVariableVariableConvert:
						case EnumProgressErrorCause.PageRepeatSettingsVariableConvert:
						case EnumProgressErrorCause.FixedContentSettingsVariableConvert:
						case EnumProgressErrorCause.VariableSettingsCalculateEquationConvert:
						case EnumProgressErrorCause.VariableSettingsVariableConvert:
						case EnumProgressErrorCause.VariableSettingsTextSettingsVariableConvert:
						case EnumProgressErrorCause.VariableSettingsImageSettingsVariableConvert:
						case EnumProgressErrorCause.VariableSettingsBarcodeSettingsVariableConvert:
						case EnumProgressErrorCause.VariableInputExpressionConvert:
						case EnumProgressErrorCause.EventExpressionConvert:
						case EnumProgressErrorCause.EventImageSettingsVariableConvert:
							// These causes give ConvertedWarn, which the completion handler counts
							// as converted.
							oConvertProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedWarn;
							break;
						// プリンター段取り関連のスキップ
						case EnumProgressErrorCause.ColorDesignSettingNotConvert:
						case EnumProgressErrorCause.ColorDesignSettingNotConvert2:
						case EnumProgressErrorCause.PrinterCheck1:
						case EnumProgressErrorCause.PrinterCheck2:
						case EnumProgressErrorCause.VariableInputPromptFlagConvert:
						case EnumProgressErrorCause.EventFilterConvert:
						case EnumProgressErrorCause.EventCalledDataVariableConvert:
							// These causes give ConvertedInfo, which also counts as converted.
							oConvertProgress.ConvertItem.ConvertStatus = EnumConvertStatus.ConvertedInfo;
							break;
						// Any other cause keeps the detail text but leaves the status as it was,
						// for example Converting from the Start report.
						default:
							break;
					}
					break;
				// Any other progress status changes nothing except the grid focus.
				default:
					break;
			}
		}


		#endregion プリンター段取り
		#endregion 非同期処理

		#region 内部クラス

		/// <summary>
		/// コンバート処理の途中経過
		/// </summary>
		private class ConvertProgress
		{
			/// <summary>進捗状態</summary>
			public EnumProgressStatus Status { get; set; }

			/// <summary>エラー要因</summary>
			public EnumProgressErrorCause ErrorCause { get; set; }

			/// <summary>エラーメッセージ</summary>
			public string ConvertErrorMessage { get; set; }

			/// <summary>コンバート対象</summary>
			public PrinterCovertItem ConvertItem { get; set; }
		}

		#endregion 内部クラス

	}
}
