/*
 * Collects the print settings chosen for one layout (printer selection, print adjustment,
 * counters, print operation and input settings) and carries them between a layout file and the
 * screens that edit them. Create builds an instance from a layout. For the printer fields, the
 * print operation settings and the counters it takes them from an optional settings object when
 * one is given, and from the layout otherwise. SetMLFile later writes the values back into a
 * layout. The device type of the layout's design settings decides both how the printer selection
 * is built and which key finds the printer. The settable properties raise a change notification
 * only when the assigned value differs from the held one.
 */
using System.Windows.Markup;
using System.Text;
using System.IO;
using System.Windows;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;

namespace TELRIVIA.MLV5.MLPrint.LayoutList.Data
{
	using Manager = TELRIVIA.MLV5.MLPrint.Manager;
	#region SetLayoutParam

	/// <summary>
	/// レイアウト設定パラメータクラス
	/// </summary>
	public class SetLayoutParam : TELRIVIA.MLV5.Common.MLDataBase
	{
		#region 変数
		/// <summary>
		/// 印刷対象情報
		/// </summary>
		private SelectPrinterParam m_oSelectPrinterParam;
		/// <summary>
		/// 印刷オプション設定
		/// </summary>
		private PrintAdjustParam m_oPrintAdjustParam;
		/// <summary>
		/// カウンタ設定
		/// </summary>
		private ArrayOfCounterItem m_oCounterItems;
		/// <summary>
		/// 印刷動作
		/// </summary>
		private TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings m_oPrintOperationSettings;
		/// <summary>
		/// レイアウトベースフォルダ
		/// </summary>
		private string m_sBaseFolder;
		/// <summary>
		/// デザイン設定
		/// </summary>
		private DesignSettings m_oDesignSettings;
		/// <summary>
		/// 入力設定
		/// </summary>
		private TELRIVIA.MLV5.Common.Input.Data.InputSettings m_oInputSettings;
		/// <summary>
		/// プリンタ
		/// </summary>
		private TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;
		#endregion

		#region プロパティ
		/// <summary>
		/// 印刷対象を取得または設定する
		/// </summary>
		public SelectPrinterParam SelectPrinterParam
		{
			get { return this.m_oSelectPrinterParam; }
			set
			{
				// Assigning the value already held raises no notification; the other settable
				// properties follow the same pattern.
				if (value != this.m_oSelectPrinterParam)
				{
					this.m_oSelectPrinterParam = value;
					this.NotifyPropertyChanged("SelectPrinterParam");
				}
			}
		}
		/// <summary>
		/// 印刷オプションを取得または設定する
		/// </summary>
		public PrintAdjustParam PrintAdjustParam
		{
			get { return this.m_oPrintAdjustParam; }
			set
			{
				if (value != this.m_oPrintAdjustParam)
				{
					this.m_oPrintAdjustParam = value;
					this.NotifyPropertyChanged("PrintAdjustParam");
				}
			}
		}
		/// <summary>
		/// カウンタ設定を取得または設定する
		/// </summary>
		public ArrayOfCounterItem CounterItems
		{
			get { return this.m_oCounterItems; }
			set
			{
				if (value != this.m_oCounterItems)
				{
					this.m_oCounterItems = value;
					this.NotifyPropertyChanged("CounterItems");
				}
			}
		}
		/// <summary>
		/// 印刷動作を取得または設定する
		/// </summary>
		public TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings PrintOperationSettings
		{
			get { return this.m_oPrintOperationSettings; }
			set
			{
				if (value != this.m_oPrintOperationSettings)
				{
					this.m_oPrintOperationSettings = value;
					this.NotifyPropertyChanged("PrintOperationSettings");
				}
			}
		}
		/// <summary>
		/// 入力設定を取得または設定する
		/// </summary>
		public TELRIVIA.MLV5.Common.Input.Data.InputSettings InputSettings
		{
			get { return this.m_oInputSettings; }
			set
			{
				if (value != this.m_oInputSettings)
				{
					this.m_oInputSettings = value;
					this.NotifyPropertyChanged("InputSettings");
				}
			}
		}
		/// <summary>
		/// レイアウトベースフォルダを取得する
		/// </summary>
		public string BaseFolder
		{
			// BaseFolder, DesignSettings and Printer have no setter; only Create and Clone fill
			// them.
			get { return this.m_sBaseFolder; }
		}
		/// <summary>
		/// デザイン設定を取得する
		/// </summary>
		public DesignSettings DesignSettings
		{
			get { return this.m_oDesignSettings; }
		}
		/// <summary>
		/// プリンタオブジェクトを取得する
		/// </summary>
		public TELRIVIA.MLV5.Common.Printer.Printer Printer
		{
			get { return this.m_oPrinter; }
		}
		#endregion

		/// <summary>
		/// 自分自身の複製を作成する
		/// </summary>
		/// <returns>自分自身の複製</returns>
		public override object Clone()
		{
			// Selection, adjustment, counters, operation settings and design settings are cloned,
			// while Printer and InputSettings stay shared with this instance; every cloned part
			// must be non-null, as a successful Create leaves them.
			return new SetLayoutParam {
				m_oSelectPrinterParam = this.SelectPrinterParam.Clone() as SelectPrinterParam,
				m_oPrintAdjustParam = this.PrintAdjustParam.Clone() as PrintAdjustParam,
				m_oCounterItems = this.CounterItems.Clone() as ArrayOfCounterItem,
				m_oPrintOperationSettings = this.PrintOperationSettings.Clone() as TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings,
				m_sBaseFolder = this.BaseFolder,
				m_oDesignSettings = this.DesignSettings.Clone() as DesignSettings,
				m_oPrinter = this.Printer,
				m_oInputSettings = this.InputSettings
			};
		}

		/// <summary>
		/// パラメータインスタンスを作成する
		/// </summary>
		/// <param name="sBaseFolder">レイアウトベースフォルダ</param>
		/// <param name="oLayout">レイアウトデータ</param>
		/// <param name="oGlobal">グローバル印刷データ</param>
		/// <param name="oMLFileSettings">指定されているレイアウト設定の場合はその設定。指定されていない場合はnull</param>
		/// <param name="sError">ユーザーへ提示すべきエラー内容</param>
		public static SetLayoutParam Create(string sBaseFolder, MLFile oLayout, MLFile oGlobal, MLFileSettings oMLFileSettings, out string sError)
		{
			SetLayoutParam oResult = new SetLayoutParam();

			// Each of these eight values comes from oMLFileSettings when it is given and from the
			// layout otherwise, so a settings object overrides the whole printer choice stored in
			// the layout.
			string sPrinterName = (oMLFileSettings != null) ? oMLFileSettings.DefaultPrinter : oLayout.DefaultPrinter;
			string sCloudPrinterName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterName : oLayout.CloudPrinterName;
			string sCloudPrinterDeviceName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceName : oLayout.CloudPrinterDeviceName;
			int nCloudPrinterDeviceID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterDeviceID : oLayout.CloudPrinterDeviceID;
			Common.App.EnumPrintDestination oPrintDestination = (oMLFileSettings != null) ? oMLFileSettings.PrintDestination : oLayout.PrintDestination;
			string sCloudPrinterGroupID = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupID : oLayout.CloudPrinterGroupID;
			string sCloudPrinterGroupFilter = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupFilter : oLayout.CloudPrinterGroupFilter;
			string sCloudPrinterGroupName = (oMLFileSettings != null) ? oMLFileSettings.CloudPrinterGroupName : oLayout.CloudPrinterGroupName;
			if (oLayout.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				// The selection is built with bDesignOnly true when the layout is an MLV5 layout
				// or when cloud printers are not available in the application.
				bool bDesignOnly = oLayout.IsMLV5Layout() || !Manager.App.IsAvailableCloudPrinter;
				oResult.m_oSelectPrinterParam = SelectPrinterParam.Create(sPrinterName, oLayout.DesignSettings, sCloudPrinterName, sCloudPrinterDeviceName, nCloudPrinterDeviceID, oPrintDestination, sCloudPrinterGroupFilter, sCloudPrinterGroupName, sCloudPrinterGroupID, bDesignOnly);
				oResult.m_oPrintAdjustParam = PrintAdjustParam.Create(oLayout.DesignSettings, out sError);
			}
			else
			{
				oResult.m_oSelectPrinterParam = SelectPrinterParam.CreatePrinterDriver(sPrinterName, oLayout.DesignSettings, sCloudPrinterName, sCloudPrinterDeviceName, nCloudPrinterDeviceID, oPrintDestination, sCloudPrinterGroupFilter, sCloudPrinterGroupName, sCloudPrinterGroupID);
				// The layout's design settings are cloned before PrinterModel is set to the chosen
				// printer name, so the layout itself keeps its own model.
				DesignSettings oDesignSettings = oLayout.DesignSettings.Clone() as DesignSettings;
				oDesignSettings.PrinterModel = sPrinterName;
				oResult.m_oPrintAdjustParam = PrintAdjustParam.Create(oDesignSettings, out sError);
			}
			// sError was filled by PrintAdjustParam.Create on both branches, and a null adjustment
			// ends creation with that message.
			if (oResult.m_oPrintAdjustParam == null)
			{
				return null;
			}
			// Counters from the settings object are used as they are, without cloning; otherwise
			// they are built from the base folder, the layout and the global file.
			ArrayOfCounterItem oCounterItems = (oMLFileSettings != null) ? oMLFileSettings.CounterItems : ArrayOfCounterItem.Create(sBaseFolder, oLayout, oGlobal);
			oResult.m_oCounterItems = oCounterItems;
			// Operation settings are always cloned, and IsMultiple is then overwritten from the
			// layout's multiple settings, even when the rest comes from the settings object.
			Common.Input.Data.PrintOperationSettings oPrintOperationSettings = ((oMLFileSettings != null) ? oMLFileSettings.PrintOperationSettings.Clone() : oLayout.InputSettings.PrintOperationSettings.Clone()) as Common.Input.Data.PrintOperationSettings;
			oResult.m_oPrintOperationSettings = oPrintOperationSettings;
			oResult.m_oPrintOperationSettings.IsMultiple = oLayout.DesignSettings.MultipleSettings.IsMultiple;
			oResult.m_sBaseFolder = sBaseFolder;
			// Design and input settings are the layout's own instances, not copies.
			oResult.m_oDesignSettings = oLayout.DesignSettings;
			oResult.m_oInputSettings = oLayout.InputSettings;
			// The printer is looked up by the design's printer model for the dedicated device type
			// and by the selected printer name on the driver path.
			if (oLayout.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
			{
				oResult.m_oPrinter = Manager.Printer.Printers[oLayout.DesignSettings.PrinterModel];
			}
			else
			{
				oResult.m_oPrinter = Manager.Printer.Printers[sPrinterName];
			}
			if (oResult.m_oPrinter == null)
			{
				// The warning text gets the layout's printer model as its format argument, and the
				// partly built instance is discarded.
				sError = string.Format(Manager.LayoutList.GetString("MessageBoxText.W_GetPrinter"), oLayout.DesignSettings.PrinterModel);
				return null;
			}
			return oResult;
		}

		/// <summary>
		/// 指定されたレイアウトインスタンスに対して自分自身の値を設定する
		/// </summary>
		/// <param name="oLayout">レイアウトインスタンス</param>
		/// <param name="oGlobal">グローバルインスタンス</param>
		/// <param name="sError">ユーザーへ提示すべきエラー内容</param>
		/// <returns>正常終了した場合は'true'</returns>
		public bool SetMLFile(MLFile oLayout, MLFile oGlobal, out string sError)
		{
			// sError stays empty unless writing the counters fails.
			sError = string.Empty;

			// These assignments mirror the fields Create read, so a Create followed by SetMLFile
			// with no edits writes the same printer choice back.
			oLayout.DefaultPrinter = m_oSelectPrinterParam.PrinterName;
			oLayout.CloudPrinterName = m_oSelectPrinterParam.CloudPrinterName;
			oLayout.CloudPrinterDeviceName = m_oSelectPrinterParam.CloudPrinterDeviceName;
			oLayout.CloudPrinterDeviceID = m_oSelectPrinterParam.CloudPrinterDeviceID;
			oLayout.CloudPrinterGroupID = m_oSelectPrinterParam.CloudPrinterGroupID;
			oLayout.CloudPrinterGroupFilter = m_oSelectPrinterParam.CloudPrinterGroupFilter;
			oLayout.CloudPrinterGroupName = m_oSelectPrinterParam.CloudPrinterGroupName;
			oLayout.PrintDestination = m_oSelectPrinterParam.PrintDestination;
			// The adjustment is written into the layout's existing design settings object rather
			// than into a new one.
			this.m_oPrintAdjustParam.SetDesignSettings(oLayout.DesignSettings);

			bool bSetCounter = true;
			// Both null checks guard the lookup; when either level is missing the counters are
			// still written.
			if (oLayout.InputSettings.PrintOperationSettings != null && oLayout.InputSettings.PrintOperationSettings.PrintSettings != null)
			{
				if (oLayout.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo)
				{
					bSetCounter = false;
				}
			}
			if (bSetCounter)
			{
				// On failure the printer fields and design settings have already been changed, but
				// the operation settings below are not replaced.
				if (!this.m_oCounterItems.SetMLFile(oLayout, oGlobal, out sError, false))
				{
					return false;
				}
			}

			// The clone keeps the layout from sharing the operation settings instance with this
			// parameter. The replacement comes after the counter check, so that check read the
			// layout's previous DetachPrintingInfo.
			oLayout.InputSettings.PrintOperationSettings = this.m_oPrintOperationSettings.Clone() as Common.Input.Data.PrintOperationSettings;
			return true;
		}
	}
	#endregion
}
