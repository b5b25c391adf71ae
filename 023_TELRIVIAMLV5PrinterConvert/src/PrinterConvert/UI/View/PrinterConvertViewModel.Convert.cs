#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.MLConvert;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.PrinterConvert.PrinterConvert.Data;

#endregion Using

namespace TELRIVIA.MLV5.PrinterConvert.PrinterConvert.UI.View
{
	using FileLibrary = TELRIVIA.MLV5.Common.File.Library;
	using DesignLibrary = TELRIVIA.MLV5.Common.Design.Library;
	using InputSettingManagerBase = TELRIVIA.MLV5.Common.InputSetting.ManagerBase;
	using Manager = TELRIVIA.MLV5.PrinterConvert.Manager;
	using Printer = TELRIVIA.MLV5.Common.Printer.Printer;

	/// <summary>
	/// プリンター変換の VisualModel（初期化とコンバート処理）
	/// </summary>
	public partial class PrinterConvertViewModel
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ：検索対象、コンバートの対象、変換先プリンターの候補と、レイアウト変換の設定項目を用意します。
		/// </summary>
		public PrinterConvertViewModel()
		{
			// 検索結果一覧（.mllayx / .mlhtlx）
			this.ConvertList = new ArrayOfPrinterConvertItem();
			// All three file kinds and sub-folder search start switched on.
			this.IsSearchMLV5LayoutFile = true;
			this.IsSearchMLV5HeaderTailFile = true;
			this.IsSearchSubFolder = true;

			// コンボボックス
			this.ConvertTargetItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertTarget));
			this.PrinterTypeItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumDeviceType));
			this.WindowsFontConvertItems = DisplayStringAttributeDesign.CreateComboBoxEditItemsForEnum(typeof(EnumConvertWindowsFont));
			this.SensorTypeItems = new ObservableCollection<ComboBoxEditItem>();
			this.DefaultPrinterItems = PrinterSettings.InstalledPrinters.Cast<string>().ToList();

			// プロパティ変更で一覧を切り替える
			this.PropertyChanged += this.PrinterConvertViewModel_PropertyChanged;

			// 変換元・変換先の候補（変換元は SATO 機から始める）
			this.CreateTargetTelriviaPrinterItems();
			this.CreateTargetColorPrinterItems();
			// This is set before SetPrinters builds the convert-printer list below.
			Manager.Printer.EnablePrinterDriver = false;
			this.TargetPrinterItems = this.TelriviaTargetPrinters;
			this.ConvertPrinterItems = this.SetPrinters();

			// レイアウト変換：変換先プリンターは「-」（指定なし）、設定項目は先頭、ファイル形式は最新
			this.LayoutTargetPrinterItems = this.LayoutTelriviaTargetPrinters;
			this.LayoutTargetPrinter = this.LayoutTargetPrinterItems.FirstOrDefault();
			this.InitializeLayoutConvertItems(this.LayoutTargetPrinter);
			this.MLFileFormatItem = this.MLFileFormatItems.Last();
			// These casts read the selected items chosen by InitializeLayoutConvertItems above, so
			// that call must come first; a null item would throw here.
			this.MLFileFormat = (EnumMLFileFormat)this.MLFileFormatItem.Tag;
			this.MLFileVersion = (EnumMLFileVersion)this.MLFileVersionItem.Tag;
			this.PrintOffsetHType = (EnumConvertPrintOffsetType)this.PrintOffsetHTypeItem.Tag;
			this.PrintOffsetVType = (EnumConvertPrintOffsetType)this.PrintOffsetVTypeItem.Tag;
			this.SensorType = (EnumSensorTypes)this.SensorTypeItem.Tag;
			this.SensorKind = (EnumConvertSendType)this.SensorKindItem.Tag;
			this.PaperSize = (EnumConvertSendType)this.PaperSizeItem.Tag;
			// This is set only after every layout setting has its first value.
			this.m_bIsLayoutSettingsInitialized = true;
		}

		#endregion コンストラクタ

		#region コマンド

		/// <summary>
		/// コマンドを初期化します。（コンバートオプション）
		/// </summary>
		protected override void CommandInitialize()
		{
			base.CommandInitialize();

			this.ConvertSettingsCommand = new RibbonCommand(ConvertSettingsExecute, ConvertSettingsCanExecute, FileSearchBase.StatusChangedCommandProperty);
			this.Commands.Add(this.ConvertSettingsCommand);
		}

		#endregion コマンド

		#region 非同期処理（コンバート）

		/// <summary>
		/// コンバート処理：一覧のファイルを順に読み込み、コンバートの対象に従って変換して上書き保存します。
		/// </summary>
		/// <param name="sender">通知元オブジェクト</param>
		/// <param name="e">DoWorkイベント</param>
		protected override void ConvertWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// If the sender is not a BackgroundWorker, nothing is converted and no progress is
			// reported.
			if (!(sender is BackgroundWorker oWorker))
			{
				return;
			}

			// ワーカースレッドでも画面と同じカルチャで文言を作る
			Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
			Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

			// MLCommon の変換処理の文言は PrinterConvert の文言から取る
			Func<string, string> GetString = Manager.Convert.GetString;
			// This assigns a member of FileLibrary itself, so it stays set after this run ends.
			FileLibrary.GetStringDelegete = GetString;

			// 見つからなかったフォントは、ファイルをまたいで一度だけログに出す
			List<string> lstFontNotFound = new List<string>();

			// The loop runs over a copy, so changes to ConvertList while converting neither break
			// the loop nor add work to this run.
			foreach (PrinterCovertItem oItem in this.ConvertList.ToList())
			{
				// キャンセルされたら残りは変換しない
				if (oWorker.CancellationPending)
				{
					this.OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsStop.log"));
					e.Cancel = true;
					return;
				}

				ConvertProgress oProgress = new ConvertProgress { ConvertItem = oItem, Status = EnumProgressStatus.Start };
				// The percentage is always 0; the status travels in ConvertProgress.
				oWorker.ReportProgress(0, oProgress);
				this.OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsStart.log"));

				List<string> oLog = new List<string>();
				EnumProgressErrorCause? eCause = this.ConvertFile(oItem.FileFullPath, GetString, ref lstFontNotFound, oLog, out string sErrorMessage);

				// 変換ログ
				foreach (string sLog in oLog.Where(s => !string.IsNullOrEmpty(s)))
				{
					this.OutPutLog(oItem.FileFullPath, sLog);
				}

				// A new object is built so the Start progress already reported is never changed
				// afterwards.
				oProgress = new ConvertProgress { ConvertItem = oItem };
				if (eCause.HasValue)
				{
					oProgress.Status = EnumProgressStatus.EndError;
					oProgress.ErrorCause = eCause.Value;
					oProgress.ConvertErrorMessage = sErrorMessage;
					string sDetail = Manager.Convert.GetStatusDetailString(eCause.Value, sErrorMessage);
					// 読み書きのエラーとスキップ以外は、保存した上での警告
					if (this.IsSkipCause(eCause.Value)
						|| eCause.Value == EnumProgressErrorCause.E_OutPathError
						|| eCause.Value == EnumProgressErrorCause.E_FileOpen
						|| eCause.Value == EnumProgressErrorCause.E_FileSave)
					{
						this.OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsError.log", sDetail));
					}
					else
					{
						this.OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsEnd.log") + ": " + sDetail);
					}
				}
				else
				{
					oProgress.Status = EnumProgressStatus.EndOK;
					this.OutPutLog(oItem.FileFullPath, Manager.Convert.GetString("StsEnd.log"));
				}
				oWorker.ReportProgress(0, oProgress);
			}
		}

		/// <summary>
		/// 1ファイルを読み込み、コンバートの対象に従って変換して保存します。
		/// </summary>
		/// <param name="sFilePath">ファイルの絶対パス</param>
		/// <param name="GetString">変換ログの文言取得</param>
		/// <param name="lstFontNotFound">見つからなかったフォント（Windowsフォント変換）</param>
		/// <param name="oLog">変換ログ</param>
		/// <param name="sErrorMessage">エラーの詳細</param>
		/// <returns>正常に変換できた場合は null、そうでなければ状態の要因</returns>
		private EnumProgressErrorCause? ConvertFile(string sFilePath, Func<string, string> GetString, ref List<string> lstFontNotFound, List<string> oLog, out string sErrorMessage)
		{
			// Results that set no message, such as a bad folder or a skip, carry an empty string.
			sErrorMessage = string.Empty;

			// 書き込み先のフォルダ
			if (!Directory.Exists(Path.GetDirectoryName(sFilePath)))
			{
				return EnumProgressErrorCause.E_OutPathError;
			}

			FileStream oStream = null;
			try
			{
				// 読み込み（ファイル形式・バージョンの互換処理を含む）
				oStream = System.IO.File.Exists(sFilePath) ? FileLibrary.OpenMLFile(sFilePath, Common.File.EnumOpenMode.Edit, out sErrorMessage) : null;
				MLFile oMLFile = (oStream != null) ? FileLibrary.LoadMLFile(oStream, out sErrorMessage) : null;
				if (oMLFile == null || oMLFile.DesignSettings == null)
				{
					return EnumProgressErrorCause.E_FileOpen;
				}

				EnumProgressErrorCause? eCause = null;
				// Only one target is converted per run, in this order: printer, then layout, then
				// Windows font. The font conversion never sets a cause.
				if (this.IsConvertTargetPrinter)
				{
					eCause = this.ConvertPrinterSetup(sFilePath, oMLFile, GetString, oLog);
				}
				else if (this.IsConvertTargetLayout)
				{
					// The file is passed by ref because ChangeFileVersion may hand back another
					// object; that object is the one saved below.
					eCause = this.ConvertLayoutData(sFilePath, ref oMLFile, GetString, oLog);
				}
				else
				{
					DesignLibrary.ConvertWindowsFont(oMLFile.DesignSettings, this.ConvertWindowsFont, GetString, out List<string> oFontLog, ref lstFontNotFound, oMLFile);
					oLog.AddRange(oFontLog);
				}

				// 変換しない（スキップ）
				if (eCause.HasValue && this.IsSkipCause(eCause.Value))
				{
					return eCause;
				}

				// 上書き保存
				if (FileLibrary.SaveMLFile(oStream, oMLFile, out sErrorMessage) != Common.File.EnumSaveResult.OK)
				{
					return EnumProgressErrorCause.E_FileSave;
				}
				return eCause;
			}
			catch (Exception oException)
			{
				// Any exception, including one from conversion or saving, is reported as
				// E_FileOpen.
				Manager.App.OutputExceptionLog(oException);
				sErrorMessage = oException.Message;
				return EnumProgressErrorCause.E_FileOpen;
			}
			finally
			{
				if (oStream != null)
				{
					FileLibrary.CloseMLFile(oStream);
				}
			}
		}

		/// <summary>
		/// 保存せずに終える要因（プリンター段取り関連のスキップ）かどうか
		/// </summary>
		private bool IsSkipCause(EnumProgressErrorCause eCause)
		{
			// Only these four causes skip saving. ColorDesignSettingConvert,
			// ColorDesignSettingConvert2 and the variable/input causes are saved.
			return eCause == EnumProgressErrorCause.ColorDesignSettingNotConvert
				|| eCause == EnumProgressErrorCause.ColorDesignSettingNotConvert2
				|| eCause == EnumProgressErrorCause.PrinterCheck1
				|| eCause == EnumProgressErrorCause.PrinterCheck2;
		}

		/// <summary>
		/// プリンター段取り：変換元プリンターのレイアウトを変換先プリンター（SATO機／カラー機）に合わせます。
		/// </summary>
		private EnumProgressErrorCause? ConvertPrinterSetup(string sFilePath, MLFile oMLFile, Func<string, string> GetString, List<string> oLog)
		{
			DesignSettings oDesignSettings = oMLFile.DesignSettings;

			// 変換元のプリンター種類のレイアウトでなければ変換しない
			if (oDesignSettings.DeviceType != this.TargetPrinterType)
			{
				return EnumProgressErrorCause.ColorDesignSettingNotConvert;
			}

			// 変換元プリンターのレイアウトでなければ変換しない
			string sLayoutPrinter = (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter) ? oDesignSettings.ColorPrinterSettings.DriverName : oDesignSettings.PrinterModel;
			// The comparison is ordinal and case-sensitive.
			if (!string.Equals(sLayoutPrinter, this.TargetPrinter.Model))
			{
				return EnumProgressErrorCause.PrinterCheck1;
			}

			// 変換先プリンターと同じなら変換しない
			string sConvertPrinter = this.ConvertPrinter.BasicInfo.Model;
			// A matching model name under a different device type is still converted.
			if (this.TargetPrinterType == this.ConvertPrinterType && string.Equals(sLayoutPrinter, sConvertPrinter))
			{
				return EnumProgressErrorCause.PrinterCheck2;
			}

			// These are read before the settings are overwritten at the end, and are handed to the
			// conversion as the source printer's values.
			double nOldDpm = oDesignSettings.PrinterDpm;
			bool bOldBothSide = oDesignSettings.PrinterBothSide;
			PrinterInfo oNewPrinter = this.ConvertPrinter.PrinterInfo;
			Fonts oFonts = Manager.Printer.Fonts;

			// SATO機 → カラー機
			if (this.ConvertPrinterType == EnumDeviceType.ColorPrinter)
			{
				PrinterSettings oNewPrinterSettings = new PrinterSettings { PrinterName = sConvertPrinter };
				DesignLibrary.ConvertTelriviaToColorLayout(sFilePath, oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oNewPrinterSettings, sConvertPrinter,
					oFonts, oMLFile.InputSettings, true, Manager.App.OptionSettings.TelriviaToColorConvertSettings.RecaptureMethod, GetString, oMLFile.Variables, oMLFile, out List<string> oColorLog);
				oLog.AddRange(oColorLog);

				// カラー機で使用できない入力インタフェースの設定
				List<string> oInputLog = new List<string>();
				this.ConvertTelriviaToColorInput(oMLFile.InputSettings, GetString, ref oInputLog);
				oLog.AddRange(oInputLog);

				// This branch returns a cause even on success, so the file is saved with a
				// warning. ColorDesignSettingConvert2 means input settings also had to change.
				// This branch also returns before the PrinterModel, Dpm and BothSide updates
				// below.
				return (oInputLog.Count > 0) ? EnumProgressErrorCause.ColorDesignSettingConvert2 : EnumProgressErrorCause.ColorDesignSettingConvert;
			}

			// カラー機 → SATO機
			if (this.TargetPrinterType == EnumDeviceType.ColorPrinter)
			{
				DesignLibrary.ConvertColorToTelriviaLayout(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oFonts, oMLFile.InputSettings, true, GetString, oMLFile.Variables, oMLFile, out List<string> oColorLog);
				oLog.AddRange(oColorLog);
			}
			// SATO機 → SATO機
			else
			{
				DesignLibrary.ConvertLayoutParameter(oDesignSettings, nOldDpm, bOldBothSide, oNewPrinter, oFonts, oMLFile.InputSettings, true, true, GetString, oMLFile.Variables, true, oMLFile, ref oLog);
			}
			oDesignSettings.PrinterModel = oNewPrinter.Device.Model;
			oDesignSettings.PrinterDpm = oNewPrinter.Device.Dpm;
			oDesignSettings.PrinterBothSide = oNewPrinter.Device.BothSide;
			return null;
		}

		/// <summary>
		/// レイアウト変換：変換先プリンター、速度・濃度・印字位置・センサー・用紙サイズ・標準プリンター・ファイル形式を変換します。
		/// </summary>
		private EnumProgressErrorCause? ConvertLayoutData(string sFilePath, ref MLFile oMLFile, Func<string, string> GetString, List<string> oLog)
		{
			DesignSettings oDesignSettings = oMLFile.DesignSettings;
			EnumProgressErrorCause? eCause = null;

			// 変換先プリンター（「-」は変換しない）
			if (this.LayoutTargetPrinter != null && !this.LayoutTargetPrinter.IsNotSpecified && !string.Equals(oDesignSettings.PrinterModel, this.LayoutTargetPrinter.Model))
			{
				// ラベルプリンターの一覧から引く（プリンタードライバの列挙状態に依らない）
				Printer oNewPrinter = Common.Printer.ManagerBase.GetPrinter(this.LayoutTargetPrinter.Model);
				if (oNewPrinter == null)
				{
					// PrinterCheck1 is a skip cause, so none of the later settings are applied and
					// the file is not saved.
					return EnumProgressErrorCause.PrinterCheck1;
				}
				// The current Dpm and BothSide are passed as the old values before they are
				// overwritten just below.
				DesignLibrary.ConvertLayoutParameter(oDesignSettings, oDesignSettings.PrinterDpm, oDesignSettings.PrinterBothSide, oNewPrinter.PrinterInfo, Common.Printer.ManagerBase.GetFonts(),
					oMLFile.InputSettings, true, true, GetString, oMLFile.Variables, true, oMLFile, ref oLog);
				oDesignSettings.PrinterModel = oNewPrinter.PrinterInfo.Device.Model;
				oDesignSettings.PrinterDpm = oNewPrinter.PrinterInfo.Device.Dpm;
				oDesignSettings.PrinterBothSide = oNewPrinter.PrinterInfo.Device.BothSide;
			}

			// 速度・濃度
			if (this.IsPrintSpeed && this.LayoutTargetPrinterSpeeds != null)
			{
				oDesignSettings.PrintDetailSettings.HasSpeed = true;
				oDesignSettings.PrintDetailSettings.Speed = this.LayoutTargetPrinterSpeeds.Speed;
			}
			if (this.IsPrintDepth && this.LayoutTargetPrinterDepths != null)
			{
				oDesignSettings.PrintDetailSettings.HasDepth = true;
				oDesignSettings.PrintDetailSettings.Depth = this.LayoutTargetPrinterDepths.Depth;
				if (this.LayoutTargetPrinterDepthRanges != null)
				{
					oDesignSettings.PrintDetailSettings.DepthRange = this.LayoutTargetPrinterDepthRanges.Range;
				}
			}

			// 印字位置（mm → ドット）
			if (this.IsPrintOffsetH)
			{
				// This must run after the printer change above, since PrinterDpm may now be the
				// new printer's and the dot count depends on it.
				int nOffsetH = DesignLibrary.MmToDot(oDesignSettings.PrinterDpm, (double)this.PrintOffsetH);
				this.ConvertPrintOffset(oDesignSettings, this.PrintOffsetHType, nOffsetH, true);
			}
			if (this.IsPrintOffsetV)
			{
				int nOffsetV = DesignLibrary.MmToDot(oDesignSettings.PrinterDpm, (double)this.PrintOffsetV);
				this.ConvertPrintOffset(oDesignSettings, this.PrintOffsetVType, nOffsetV, false);
			}

			// センサー種類・センサー送信・用紙サイズ送信
			if (this.IsSensorType)
			{
				oDesignSettings.SheetSettings.SensorType = this.SensorType;
			}
			if (this.IsSensorKind)
			{
				// Only Send gives true; any other value gives false.
				oDesignSettings.PrintDetailSettings.IsSendSensorTypeCommand = (this.SensorKind == EnumConvertSendType.Send);
			}
			if (this.IsPaperSize)
			{
				// Only DontSend gives true.
				oDesignSettings.PrintDetailSettings.IsDisabledClearingSheetSize = (this.PaperSize == EnumConvertSendType.DontSend);
			}

			// 標準プリンター
			if (this.IsDefaultPrinter && this.DefaultPrinterItem != null)
			{
				oMLFile.DefaultPrinter = this.DefaultPrinterItem;
			}

			// レイアウト変換設定ファイル（プロパティ名 = 値）
			LayoutConvertSettingsApply(oMLFile, oLog);

			// 入力インタフェース設定内容の更新
			if (this.IsUpdateGlobalInputItems)
			{
				InputSettingManagerBase.UpdateGlobalInputItems(oMLFile, Path.GetDirectoryName(sFilePath));
			}

			// ファイル形式・バージョン
			if (this.IsMLFileVersion)
			{
				// oMLFile may be replaced here, so the checks below read the converted object.
				FileLibrary.ChangeFileVersion(this.MLFileFormat, (int)this.MLFileVersion, true, GetString, ref oMLFile, out List<string> oVersionLog);
				FileLibrary.DeleteTagFromPrinterConvert(ref oMLFile);
				oLog.AddRange(oVersionLog);
				if (FileLibrary.PrinterConvertLog != null)
				{
					oLog.AddRange(FileLibrary.PrinterConvertLog);
				}

				// 変換先で使えない機能定義が残る変数・入力項目
				foreach (VariableItem oVariable in oMLFile.Variables ?? new Common.Variable.Data.ArrayOfVariable())
				{
					string sLog = this.GetBaseConversionFunctionCompatibleLog(oVariable);
					if (!string.IsNullOrEmpty(sLog))
					{
						oLog.Add(sLog);
						// Each match overwrites eCause, so a match among the input items below
						// wins over a variable match.
						eCause = EnumProgressErrorCause.VariableSettingsCalculateEquationConvert;
					}
				}
				// Only Input objects are checked. A null InputSettings or InputObjects gives an
				// empty loop.
				foreach (Common.Input.Data.InputObject oInputObject in oMLFile.InputSettings?.InputObjects?.Where(o => o is Common.Input.Data.Input) ?? Enumerable.Empty<Common.Input.Data.InputObject>())
				{
					string sLog = this.GetBaseConversionFunctionCompatibleLog(oInputObject);
					if (!string.IsNullOrEmpty(sLog))
					{
						oLog.Add(sLog);
						eCause = EnumProgressErrorCause.VariableInputExpressionConvert;
					}
				}
			}
			return eCause;
		}

		/// <summary>
		/// 印字位置を変換します。（レイアウトの値を置き換える／レイアウトの値にずらす／オブジェクトの位置をずらす）
		/// </summary>
		private void ConvertPrintOffset(DesignSettings oDesignSettings, EnumConvertPrintOffsetType eType, int nOffset, bool bHorizontal)
		{
			// Any other value leaves the offsets unchanged. Example: with OffsetH 8 and nOffset 4,
			// ReplaceLayout gives 4 and OffsetLayout gives 12.
			switch (eType)
			{
				case EnumConvertPrintOffsetType.ReplaceLayout:
					if (bHorizontal) { oDesignSettings.PrintDetailSettings.OffsetH = nOffset; }
					else { oDesignSettings.PrintDetailSettings.OffsetV = nOffset; }
					break;
				case EnumConvertPrintOffsetType.OffsetLayout:
					if (bHorizontal) { oDesignSettings.PrintDetailSettings.OffsetH += nOffset; }
					else { oDesignSettings.PrintDetailSettings.OffsetV += nOffset; }
					break;
				case EnumConvertPrintOffsetType.OffsetObject:
					// A missing front or back side is skipped.
					foreach (DesignObjectSettings oSettings in new[] { oDesignSettings.FrontSettings, oDesignSettings.BackSettings }.Where(o => o != null))
					{
						foreach (DesignObject oObject in oSettings.DesignObjects)
						{
							if (bHorizontal) { oObject.X += nOffset; }
							else { oObject.Y += nOffset; }
						}
					}
					break;
			}
		}

		/// <summary>
		/// レイアウト変換設定ファイルの各設定（プロパティ名と値）をレイアウトに設定します。
		/// </summary>
		private void LayoutConvertSettingsApply(MLFile oMLFile, List<string> oLog)
		{
			var oSettings = Manager.File.LayoutConvertSettings?.ConvertSettings;
			if (oSettings == null)
			{
				// Without a settings file, nothing is applied.
				return;
			}
			foreach (var oSetting in oSettings)
			{
				try
				{
					// A failing setting is logged as "Setting: message", and the remaining
					// settings are still applied.
					this.SetPropValue(oMLFile, oSetting.Setting, oSetting.Value);
				}
				catch (Exception oException)
				{
					oLog.Add(string.Format("{0}: {1}", oSetting.Setting, oException.Message));
				}
			}
		}

		#endregion 非同期処理（コンバート）
	}
}
