/*
 * Opens, loads and checks design files before saving. CanSave runs the design, variable and
 * RFID-command checks that apply to the current file type. The loaders open a stream, read an
 * MLFile from it and hand both back, and SetMyField then records the open state, path, type, files
 * and streams on the manager, closing any stream it replaces. New files get their printer, sheet
 * and version settings from the option defaults, and a loaded layout whose printer is unknown is
 * registered as a placeholder or sent through printer selection. OpenFileFromSas finds or
 * downloads a local cached copy of a server or shared-folder file and passes its path to
 * OpenFileInSameWindow.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Drawing.Printing;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.MLDesign.App.Data.Option;
using Environment = System.Environment;
using Library = TELRIVIA.MLV5.Common.File.Library;
using DesignLibrary = TELRIVIA.MLV5.Common.Design.Library;
using AppManagerBase = TELRIVIA.MLV5.Common.App.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.File
{
	public partial class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
	{
		/// <summary>
		/// 保存可能かを取得する。
		/// </summary>
		public bool CanSave(out string sError)
		{
			// sError starts empty so that file types for which no check runs return true with an
			// empty message; otherwise each check writes its own message, and the first failure
			// returns false carrying it.
			sError = string.Empty;
			if ((this.MLFile.FileType == EnumFileType.Layout) ||
				(this.MLFile.FileType == EnumFileType.HeadTail))
			{
				// The design check runs only for Layout and HeadTail; Global files go straight to
				// the variable check.
				if (!MLDesign.Manager.Design.CanSave(out sError))
				{
					return false;
				}
			}
			if ((this.MLFile.FileType == EnumFileType.Layout) ||
				(this.MLFile.FileType == EnumFileType.HeadTail) ||
				(this.MLFile.FileType == EnumFileType.Global))
			{
				// The variable check covers Layout, HeadTail and Global; GlobalTable, Sort and the
				// other types return true without any check.
				if (!MLDesign.Manager.Variable.CanSave(out sError))
				{
					return false;
				}
			}

			// RFIDコマンドを10進数にしているので、データとして固定する
			if ((this.MLFile.FileType == EnumFileType.Layout) ||
				(this.MLFile.FileType == EnumFileType.HeadTail))
			{
				// Runs last, so fixed command data is generated only after the design and variable
				// checks have both passed.
				if (!GenerateFixedDesingDataCommands(out sError))
				{
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// メンバーを設定する。
		/// </summary>
		private void SetMyField(EnumOpenState eOpenState, string sFilePath, EnumFileType eFileType, MLFile oMLFile,
			bool bEditable = false, FileStream oFileStream = null, MLFile oGlobalFile = null, FileStream oGlobalFileStream = null)
		{
			// ファイル オープン状態
			if (!(this.m_eOpenState.Equals(eOpenState)))
			{
				// Every field is compared before it is assigned, but each one ends up holding the
				// argument either way; the comparison changes the outcome only for the two
				// streams, where replacing one also closes the old one.
				this.m_eOpenState = eOpenState;
			}

			// ファイル パス
			if (!(this.m_sFilePath.Equals(sFilePath)))
			{
				this.m_sFilePath = sFilePath;
			}
			// SavingFilePath is reset to the opened path every time, whether or not the path
			// changed.
			this.SavingFilePath = sFilePath;

			// ファイルタイプ
			if (!(this.m_eFileType.Equals(eFileType)))
			{
				this.m_eFileType = eFileType;
			}

			// MLファイル
			if (this.m_oMLFile == null)
			{
				this.m_oMLFile = oMLFile;
			}
			else
			{
				if (!this.m_oMLFile.Equals(oMLFile))
				{
					this.m_oMLFile = oMLFile;
				}
			}

			// IsEditing and the auto-save editable flag are both set from bEditable, so a call
			// that uses the default turns both off.
			this.IsEditing = bEditable;

			m_oAutoSave.Editable = bEditable;

			// ファイル空ストリーム
			if (this.m_oFileStream == null)
			{
				// With no stream held, the new one (which may be null) is taken without closing
				// anything.
				this.m_oFileStream = oFileStream;
			}
			else
			{
				// Passing the stream that is already held keeps it open. A different stream, or
				// null, closes the held stream through Library.CloseMLFile before replacing it, so
				// passing null closes the current file and clears the field.
				if (!this.m_oFileStream.Equals(oFileStream))
				{
					if (this.m_oFileStream != null)
					{
						Library.CloseMLFile(this.m_oFileStream);
					}
					this.m_oFileStream = oFileStream;
				}
			}

			// グローバル情報ファイル
			if (this.m_oGlobalFile == null)
			{
				this.m_oGlobalFile = oGlobalFile;
			}
			else
			{
				if (!this.m_oGlobalFile.Equals(oGlobalFile))
				{
					this.m_oGlobalFile = oGlobalFile;
				}
			}

			// グローバル情報ファイル ストリーム
			if (this.m_oGlobalFileStream == null)
			{
				this.m_oGlobalFileStream = oGlobalFileStream;
			}
			else
			{
				if (!this.m_oGlobalFileStream.Equals(oGlobalFileStream))
				{
					if (this.m_oGlobalFileStream != null)
					{
						// The global-information stream follows the same rule: a different or null
						// argument closes the held stream first.
						Library.CloseMLFile(this.m_oGlobalFileStream);
					}
					this.m_oGlobalFileStream = oGlobalFileStream;
				}
			}

			if (oGlobalFileStream == null)
			{
				// The cached global write time is cleared whenever no global stream is passed, so
				// it never outlives the stream it belongs to.
				m_dtGlobalWriteTime = null;
			}
		}

		/// <summary>
		/// ライセンス認証する。
		/// </summary>
		private EnumOperateEdition Activation(bool bIgnoreTempFlags = false)
		{
			// Returns the edition reported by license authorization; bIgnoreTempFlags is passed
			// through unchanged.
			return MLDesign.Manager.App.AuthorizeLicense(bIgnoreTempFlags);
		}

		/// <summary>
		/// 自動バックアップファイルが有効かを取得する。
		/// </summary>
		private bool IsValidAutoBackupFile(string sFilePath)
		{
			try
			{
				// 自動保存ファイルのファイルパスを生成する
				var sBackUpFilePath = GetAutoBackupFilePath(sFilePath);

				// The backup is accepted only when it exists and either the source file is missing
				// or the backup is strictly newer.
				if (!System.IO.File.Exists(sBackUpFilePath))
				{
					// 自動バックアップファイルが存在していなかった場合、処理終了
					return false;
				}

				// A backup whose source file no longer exists counts as valid, so it can still be
				// restored.
				if (!System.IO.File.Exists(sFilePath))
				{
					// 引数のファイルが存在しなかった場合、処理終了
					return true;
				}

				DateTime dtBackUpTime = System.IO.File.GetLastWriteTime(sBackUpFilePath);
				DateTime dtFileTime = System.IO.File.GetLastWriteTime(sFilePath);

				// 自動バックアップファイルのタイムスタンプのほうが古かった場合、
                // 自動バックアップファイルレイアウトをロードしない
                if (dtBackUpTime <= dtFileTime)
				{
					// Equal timestamps also reject the backup. For example, a backup written at
					// 10:05 beside a file written at 10:05 is ignored, while a backup at 10:06 is
					// loaded.
					return false;
				}

				// 自動バックアップファイルレイアウトをロードする
				return true;
			}
			catch (Exception ex)
			{
				// An exception is reported through the file manager's handler and then treated as
				// "no valid backup" by the false below.
				MLDesign.Manager.File.HandleException(ex);
			}
			return false;
		}

		// ※各ファイル変換は、コピー対象ファイルの変換（ Download ）でなされているので、
		//   ここではファイルコピーのみ行う

		/// <summary>
		/// 自動保存ファイルのコピーを行う。
		/// </summary>
		private bool CopyAutoBackupFile(FileStream oFileStream, string sFilePath, out string sError)
		{
			// Copies the backup's loaded content into the caller's stream by loading and re-saving
			// it, not by copying bytes; the caller keeps ownership of oFileStream.
			sError = string.Empty;
			FileStream oBackUpFileStream = null;
			try
			{
				// 自動保存ファイルのファイルパスを生成する
				var sBackUpFilePath = GetAutoBackupFilePath(sFilePath);

				// オープンする
				oBackUpFileStream = Library.OpenMLFile(sBackUpFilePath,
					EnumOpenMode.Refer, out sError);
				// A failure to open leaves OpenMLFile's message in sError.
				if (oBackUpFileStream == null)
				{
					// エラー発生のため、終了
					// エラーデータ (sError) は取得済み
					return false;
				}
				// 自動保存ファイルを読み込む。
				var oBackUpMLFile = Library.LoadMLFile(oBackUpFileStream, out sError);
				if (oBackUpMLFile == null)
				{
					// エラー発生のため、終了
					// エラーデータ (sError) は取得済み
					return false;
				}
				// The backup stream is closed and nulled before the save so the finally block does
				// not close it again; on the early returns above, the finally block closes it.
				Library.CloseMLFile(oBackUpFileStream);
				oBackUpFileStream = null;
				// 自動保存ファイルを（コピー先）へ保存する。
				if (Library.SaveMLFile(oFileStream, oBackUpMLFile, out sError)
					== EnumSaveResult.OK)
                {
					// Only EnumSaveResult.OK counts as success; any other result falls through to
					// false, with SaveMLFile's message in sError.
					return true;
				}
			}
			catch (Exception ex)
			{
				// The exception message replaces whatever sError held, so the caller sees the
				// cause of the exception.
				sError = ex.Message;
				MLDesign.Manager.File.HandleException(ex);
			}
			finally
			{
				if (oBackUpFileStream != null)
				{
					Library.CloseMLFile(oBackUpFileStream);
				}
			}
			return false;
		}

		/// <summary>
		/// オープン中の作成者指定バックアップファイルのフルパスを取得する。
		/// </summary>
		/// <param name="eFileType"></param>
		/// <returns></returns>
		private string GetCreateBackUpFilePath(EnumFileType eFileType)
		{
			try
			{
				// バックアップファイルのプレフィックス（ファイル名）を取得する。
				var sFilePrefix = Library.GetCreateBackupFileName(eFileType);

				// A type without a backup prefix gets an empty path, the same result as a failure.
				if (!string.IsNullOrEmpty(sFilePrefix))
				{
					// 日付
					DateTime dtNow = DateTime.Now;

					// The name is the prefix, then the month-day and hour-minute in brackets using
					// hyphens instead of colons, then a new GUID, so two backups made in the same
					// minute still get distinct names in the temp folder.
					return Path.Combine(AppManagerBase.TempFolder,
						string.Format("{0}({1})-{2}.{3}",
						sFilePrefix, dtNow.ToString("MM-dd HH-mm"), System.Guid.NewGuid().ToString(), Library.GetFileExt(eFileType)));
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}

			return string.Empty;
		}

		/// <summary>
		/// ファイルを読み込み、MLFile を返す。
		/// </summary>
		private EnumResult LoadMLFile(string sFilePath, EnumOpenMode eOpenMode,
			out FileStream oFileStream, out MLFile oMLFile, out string sError)
		{
			// Both outputs start null, so a failure to open returns null for both. If the open
			// succeeds but loading fails, oFileStream is returned open with a null oMLFile, and
			// closing it is left to the caller.
			oFileStream = null;
			oMLFile = null;
			try
			{
				// オープンする
				oFileStream = Library.OpenMLFile(sFilePath, eOpenMode, out sError);
				if (oFileStream == null)
				{
					// エラー発生のため、終了
					// エラーデータ (sError) は取得済み
					return EnumResult.Error;
				}

				// MLファイルをロードする。
				oMLFile = Library.LoadMLFile(oFileStream, out sError);
				if (oMLFile == null)
				{
					// エラー発生のため、終了
					// エラーデータ (sError) は取得済み
					return EnumResult.Error;
				}

				return EnumResult.OK;
			}
			catch (Exception ex)
			{
				// sError takes the exception message before the exception is handled, and the
				// method returns Error.
				sError = ex.Message;
				HandleException(ex);
			}
			return EnumResult.Error;
		}



		/// <summary>
		/// Loads a file through LoadMLFile and accepts it only when its type is Global. A type
		/// mismatch returns Error with the W_GlobalMismatch message, while the already opened
		/// stream stays in oFileStream.
		/// </summary>
		private EnumResult LoadGlobalInformationFile(string sFilePath, EnumOpenMode eOpenMode,
			out FileStream oFileStream, out MLFile oGlobalFile, out string sError)
		{
			oFileStream = null;
			oGlobalFile = null;
			try
			{
				// ファイルをロードする
				EnumResult eResult = LoadMLFile(sFilePath, eOpenMode, out oFileStream, out oGlobalFile, out sError);
				if (eResult != EnumResult.OK)
				{
					// Passes LoadMLFile's result and message through unchanged.
					return eResult;
				}

				// ファイルタイプを確認する
				if (oGlobalFile.FileType != EnumFileType.Global)
				{
					sError = GetString("MessageBoxText.W_GlobalMismatch");
					return EnumResult.Error;
				}

				return EnumResult.OK;
			}
			catch (Exception ex)
			{
				sError = ex.Message;
				HandleException(ex);
			}
			return EnumResult.Error;
		}


		/// <summary>
		/// オプション設定デフォルトプリンタ適用
		/// </summary>
		private void ApplyDefaultLayout(MLFile oMLFile, DefaultLayoutParam oDefault)
		{
            // The device type comes from the defaults but is changed to TelriviaPrinter when color
            // printers are not available, and the branches below follow the adjusted type.
            oMLFile.DesignSettings.DeviceType = oDefault.DeviceType;
            string sModel = string.Empty;

            if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter &&
				!MLDesign.Manager.App.IsAvailableColorPrinter)
            {
                oMLFile.DesignSettings.DeviceType = EnumDeviceType.TelriviaPrinter;
            }
            //---プリンタ受け渡しサービスの使用可否設定
			//---イメージング使用可否
			if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				// カラーカセットの場合、プリンタドライバ
                MLDesign.Manager.Printer.EnablePrinterDriver = true;

                // オプションのプリンタ名
                sModel = MLDesign.Manager.Printer.DefauptPrinterName();
                // プリンタドライバをチェック
                var s = MLDesign.Manager.Printer.GetDriverName(sModel);


            }
            else
			{
				// モノクロカセットの場合
                MLDesign.Manager.Printer.EnablePrinterDriver = false;
                // A monochrome device uses the printer model stored in the defaults; a color
                // device uses the default printer name.
                sModel = oDefault.PrinterModel;
			}
			// The model is written to the file even when the lookup finds no printer; the
			// resolution and both-side flag are copied only when a PrinterInfo is found.
			PrinterInfo oPrinter = MLDesign.Manager.Printer.Printers.PrinterInfo(sModel);
			oMLFile.DesignSettings.PrinterModel = sModel;
            if (oPrinter != null)
            {
                oMLFile.DesignSettings.PrinterDpm = oPrinter.Device.Dpm;
                oMLFile.DesignSettings.PrinterBothSide = oPrinter.Device.BothSide;
            }
            if (oMLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // For a TelriviaPrinter device, the sheet, multiple, print-detail and back-print
                // settings are cloned from the defaults instead of sharing the option objects, and
                // the coordinate unit is taken from the defaults too.
                oMLFile.DesignSettings.SheetSettings = oDefault.SheetSettings.Clone() as SheetSettings;
                oMLFile.DesignSettings.MultipleSettings = oDefault.MultipleSettings.Clone() as MultipleSettings;
                oMLFile.DesignSettings.PrintDetailSettings = oDefault.PrintDetailSettings.Clone() as PrintDetailSettings;
                oMLFile.DesignSettings.BackPrintDetailSettings = oDefault.BackPrintDetailSettings.Clone() as BackPrintDetailSettings;
                // 座標値単位をデフォルトレイアウトに設定した値で上書き
                oMLFile.DesignSettings.CoordinateUnit = oDefault.CoordinateUnit;
            }
            else
			{
                // Every other device type is forced to millimetre coordinates.
                oMLFile.DesignSettings.CoordinateUnit = EnumCoordinateUnit.Mm;
                // With no model name, the sheet size is the printer area in dots converted to
                // millimetres at the printer's resolution.
                if (LibString.IsEmpty(sModel))
                {
                    // プリンタ未設定
                    oMLFile.DesignSettings.SheetSettings.SheetWidth = (decimal)DesignLibrary.DotToMm(oPrinter.Device.Dpm, oPrinter.Area.Width);
                    oMLFile.DesignSettings.SheetSettings.SheetHeight = (decimal)DesignLibrary.DotToMm(oPrinter.Device.Dpm, oPrinter.Area.Height);
                }
                else
                {
                    // プリンタ設定
					oMLFile.DefaultPrinter = sModel;

                    // プリンタドライバ
                    System.Drawing.Printing.PrinterSettings oPrinterSettings = new PrinterSettings()
					{
						PrinterName = sModel
					};
                    // With a model name, that model becomes the file's default printer, and the
                    // design settings are updated from a PrinterSettings object named for it,
                    // together with its driver name.
                    oMLFile.DesignSettings.UpdatePrinterDriver(oPrinterSettings,
                        MLDesign.Manager.Printer.GetDriverName(oPrinterSettings.PrinterName), false);
                }
                if (oPrinter != null)
                {
                    // The multiple-layout settings are rebuilt for the found printer's resolution,
                    // which drops any values carried over from before.
                    oMLFile.DesignSettings.MultipleSettings = new MultipleSettings(oPrinter.Device.Dpm);
                }
            }

			// グリッド表示設定
			if (oPrinter != null)
			{
                // The grid uses the printer's grid interval and resolution; the back side gets it
                // only when the printer prints on both sides.
                oMLFile.DesignSettings.FrontDisplaySettings.ItemSettings.ShowGrid(oPrinter.Design.GridInterval, oPrinter.Device.Dpm);
                if (oPrinter.Device.BothSide)
                {
                    oMLFile.DesignSettings.BackDisplaySettings.ItemSettings.ShowGrid(oPrinter.Design.GridInterval, oPrinter.Device.Dpm);
                }
			}

			// 新規ファイル作成時はオプション設定のファイルフォーマット/ファイルバージョン情報を使用する
			ApplyDefaultFileVersion(oMLFile);
		}

		/// <summary>
		/// オプション設定からファイルフォーマット/ファイルバージョン情報を適用する
		/// </summary>
		private void ApplyDefaultFileVersion(MLFile oMLFile)
		{
            // Without option data or a default layout the file's version fields are left
            // unchanged.
            if (MLDesign.Manager.App.OptionData != null && MLDesign.Manager.App.OptionData.DefaultLayout != null)
            {
                DefaultLayoutParam p = MLDesign.Manager.App.OptionData.DefaultLayout;
                // The creator product name is the text of the format enum value.
                oMLFile.CreatorProductName = p.FileFormat.ToString();
                int version = (int)p.FileVersion;

                // MLV5 files keep their version in FileVersion. Every other format uses
                // MLFileVersion. OutputFileVersion always gets the same number.
                if (p.FileFormat == EnumMLFileFormat.MLV5)
                {
                    oMLFile.FileVersion = version;
                }
                else
                {
                    oMLFile.MLFileVersion = version;
                }
                oMLFile.FileInfoSettings.FileFormat = p.FileFormat;
                // The output version is the same integer cast to EnumMLFileVersion.
                oMLFile.FileInfoSettings.OutputFileVersion = (EnumMLFileVersion)version;
            }
        }


        /// <summary>
        /// レイアウトファイル読み込み時のプリンタの存在確認
        /// </summary>
        private EnumResult CheckDesignPrinter(MLFile oMLFile)
		{
			// プリンタの存在確認
			DesignSettings oDesignSettings = oMLFile.DesignSettings;
			// The driver mode is set from the file's device type before the lookup below:
			// TelriviaPrinter turns it off, and every other device type turns it on.
			if (oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // モノクロ
                MLDesign.Manager.Printer.EnablePrinterDriver = false;
            }
            else
            {
                // カラー
                MLDesign.Manager.Printer.EnablePrinterDriver = true;

            }
            // A known printer model returns OK without changing the file.
            if (MLDesign.Manager.Printer.Printers.PrinterInfo(oDesignSettings.PrinterModel) != null)
			{
				return EnumResult.OK;
			}

			PrinterInfo oPrinter;

			if (oDesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
			{
				// カラープリンタの場合
				IntSize oIntSize = default(IntSize);
				// An unknown color printer is registered as a placeholder whose size is the
				// sheet's millimetre size converted to dots at the file's resolution, and OK is
				// returned without asking the user.
				oIntSize.Width = DesignLibrary.MmToDot(oDesignSettings.PrinterDpm,
					oDesignSettings.SheetSettings.SheetWidth);
				oIntSize.Height = DesignLibrary.MmToDot(oDesignSettings.PrinterDpm,
					oDesignSettings.SheetSettings.SheetHeight);
                MLDesign.Manager.Printer.SetNotFoundPrinterDriver(
                    oDesignSettings.PrinterModel, oDesignSettings.PrinterDpm, oIntSize);
				return EnumResult.OK;
			}



			// Otherwise the user is warned. Cancel, which is also the default button, stops the
			// open with Cancel.
			if (MessageBoxBase.ShowWarnningLevelMessage(
				GetString("MessageBoxText.W_UnknownPrinter", new object[] { oDesignSettings.PrinterModel }),
				MessageBoxButton.OKCancel, MessageBoxResult.Cancel, "#AppName#") == MessageBoxResult.Cancel)
			{
				return EnumResult.Cancel;
			}

			// The stored model is cleared before printer selection, which then runs for the format
			// (Item1) and version (Item3) of the file.
			oDesignSettings.PrinterModel = string.Empty;

			var oFileFormatVersion = oMLFile.GetFileFormatFileVersion();
			var ePrinterResult = MLDesign.Manager.Design.SelectPrinter(oDesignSettings, out oPrinter, false,
				oFileFormatVersion.Item1, (EnumMLFileVersion)oFileFormatVersion.Item3);
			// A cancelled or failed selection is passed on to the caller unchanged, and the file
			// is not converted.
			if (ePrinterResult != EnumResult.OK)
			{
				return ePrinterResult;
			}

			try
			{
				// Every front and back design object enters initialization before the conversion,
				// and the finally block ends initialization on every object even if the conversion
				// throws.
				foreach (var oFrontObject in oDesignSettings.FrontSettings.DesignObjects)
				{
					oFrontObject.BeginInit();
				}
				foreach (var oBackObject in oDesignSettings.BackSettings.DesignObjects)
				{
					oBackObject.BeginInit();
				}

				// RFID情報の補正のためにオフセットデータを取得
				ArrayOfVariable oVariables = MLDesign.Manager.Variable.GetVariables();

				// レイアウト幅高さ等の補正のためのコンバート
				MLDesign.Manager.Design.ConvertLayoutParameter(oDesignSettings, oDesignSettings.PrinterDpm,
					oDesignSettings.PrinterBothSide, oPrinter,
					null, true, false);

				// RFID情報処理
				oDesignSettings.PrinterModel = oPrinter.Device.Model;
				// The new printer's model, resolution and both-side flag are written only after
				// ConvertLayoutParameter, which therefore receives the file's old resolution and
				// both-side flag as its starting point.
				oDesignSettings.PrinterDpm = oPrinter.Device.Dpm;
				oDesignSettings.PrinterBothSide = oPrinter.Device.BothSide;
				bool bSheetVarlable = oMLFile.DesignSettings.SheetSettings.IsVariableLabel;
				// RFID variables are removed according to the chosen printer, taking into account
				// whether the sheet is a variable label.
				MLDesign.Manager.Design.RemoveRFIDVariable(oVariables, oPrinter, true, bSheetVarlable);
			}
			finally
			{
				foreach (var oFrontObject in oDesignSettings.FrontSettings.DesignObjects)
				{
					oFrontObject.EndInit();
				}
				foreach (var oBackObject in oDesignSettings.BackSettings.DesignObjects)
				{
					oBackObject.EndInit();
				}
			}

			// Replacing the printer changes the file, so it is marked as edited.
			IsEditing = true;
			return EnumResult.OK;
		}

		/// <summary>
		/// ファイルタイプに適したファイル ダイアログタイプを取得する。
		/// </summary>
		private EnumFileDialogType GetSaveFileDialogType()
		{
			EnumFileDialogType eFileDialog;
			// MLV4 file types share the dialog of their current counterpart. Unknown types fall
			// back to the layout dialog.
			switch (FileType)
			{
				case EnumFileType.Layout:
				case EnumFileType.V4Layout:
					eFileDialog = EnumFileDialogType.SaveLayout;
					break;
				case EnumFileType.HeadTail:
					eFileDialog = EnumFileDialogType.SaveHeadTail;
					break;
				case EnumFileType.Global:
				case EnumFileType.V4Global:
					eFileDialog = EnumFileDialogType.SaveGlobal;
					break;
				case EnumFileType.GlobalTable:
				case EnumFileType.V4GlobalTable:
					eFileDialog = EnumFileDialogType.SaveGlobalTable;
					break;
				case EnumFileType.GlobalCheckTable:
				case EnumFileType.V4CheckTable:
					eFileDialog = EnumFileDialogType.SaveGlobalCheckTable;
					break;
				case EnumFileType.Sort:
				case EnumFileType.V4Sort:
					eFileDialog = EnumFileDialogType.SaveSort;
					break;
				default:
					eFileDialog = EnumFileDialogType.SaveLayout;
					break;
			}
			return eFileDialog;
		}



		// RFIDコマンドを10進数にしているので、データとして固定する
		private bool GenerateFixedDesingDataCommands(out string sError)
		{
			// Works on the manager's current file path and MLFile rather than on parameters, so it
			// must be called while the file being checked is the open one.
			return DesignLibrary.TryGenerateFixedDesingDataCommands(MLDesign.Manager.File.FilePath, MLDesign.Manager.File.MLFile, MLDesign.Manager.Printer, false, out sError);
		}


		private void OpenFileFromSas(SasFileViewModel selectedSasFileViewModel)
		{
			// filePath stays empty unless a local copy is found or downloaded, and an empty path
			// ends the method without opening anything.
			string filePath = string.Empty;
			// Progress Bar Open.
			m_oProgressMessage = new ProgressMessage(MLDesign.Manager.App.Name, GetString("SasDialogMessage.DownloadingFile"));
			m_oProgressMessage.UpdateCloseButtonVisibility(false); // Hide the button.

			try
			{
				// サーバー情報
				ServerSettings oSettings = MLDesign.Manager.App.MaintenanceSettings.ServerSettings;
				ServerConnectionSettings oConnectioSettings = MLDesign.Manager.App.ServerConnectionSettings;
				EnumServerType serverType = oConnectioSettings.ServerType;

				// Only the SAS and SharedFolder server types resolve a path; any other type leaves
				// filePath empty.
				if (serverType == EnumServerType.SAS)
				{
					FileManagerServiceClient oSvcClient = null;
					try
					{
						// Get selected flie path.
						SasFile selectedSasFile = selectedSasFileViewModel.SasFile;
						string extension = System.IO.Path.GetExtension(selectedSasFile.FileName);
						string fileName = selectedSasFile.Name + extension;
						// Builds the server-relative path with forward slashes and no leading
						// slash. For example, directory "\Layouts\A" and file name "x.ml" give
						// "Layouts/A/x.ml", and the line below maps that to
						// DataFolder\Cache\Layouts\A\x.ml.
						string relativeFilePath = System.IO.Path.Combine(selectedSasFile.Directory, fileName).Replace(@"\", "/").TrimStart('/');

						string localFilePath = System.IO.Path.Combine(System.IO.Path.Combine(AppManagerBase.DataFolder, "Cache"),
								relativeFilePath.Replace("/", @"\").TrimStart(@"\".ToCharArray()));
						localFilePath = CommonIO.GetPathWithLongPathPrefix(localFilePath);

						// The client is created here, but it is opened only on the paths that
						// contact the server.
						oSvcClient = FileManagerServiceClient.Create();
						if (System.IO.File.Exists(localFilePath))
						{
							IsOffline = selectedSasFile.IsOffline;

							if (!IsOffline)
							{
								/*
								 * ローカルファイルが存在し、サーバー上のファイルが更新されている場合は、
								 * ファイルをダウンロードする。
								 * ダウンロードに失敗した場合は、メッセージを表示してローカルファイルをオープンする
								 */

								try
								{
									oSvcClient.Open();

									// A download happens only when the server copy is newer; if it
									// fails, a warning is shown and the cached copy is still
									// opened.
									if (oSvcClient.IsFileOnServerNewer(localFilePath) == true)
									{
										m_oProgressMessage.Show();
										string remoteFilePath = relativeFilePath.Replace('/', @"\"[0]);

										if (!oSvcClient.DownloadFile(selectedSasFileViewModel, remoteFilePath))
										{
											MessageBoxBase.ShowWarnningLevelMessage(
												GetString("MessageBoxText.W_FileDownloadFailed"),
												MessageBoxButton.OK, null, "#AppName#");
										}
									}
								}
								finally
								{
									// Close is skipped when the channel is faulted.
									if (oSvcClient != null && oSvcClient.State != CommunicationState.Faulted)
									{
										oSvcClient.Close();
									}
								}
							}
							else if (oSettings.DisableOfflineAccess)
							{
								// ローカルファイルが存在し、オフライン設定にできない場合はメッセージを表示して、ファイルオープンしない
								MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_OfflineUnavailable"),
									MessageBoxButton.OK, null, "#AppName#");
								return;
							}

							filePath = localFilePath;
						}
						else
						{
							// ローカルファイルが存在しない場合は、ダウンロードを行う
							try
							{
								oSvcClient.Open();
								// Fetches the directory's file list from the server before
								// downloading the file.
								oSvcClient.GetFilesFromServer(selectedSasFile.Directory);
								string cachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6", "Cache");
								cachePath = CommonIO.GetPathWithLongPathPrefix(cachePath);
								m_oProgressMessage.Show();
								string remoteFilePath = relativeFilePath.Replace('/', @"\"[0]);
								bool bRet = oSvcClient.DownloadFile(selectedSasFileViewModel, remoteFilePath);
								if (!bRet)
								{
									// A failed download is retried once after one second; a second
									// failure warns the user and stops.
									Thread.Sleep((int)TimeSpan.FromSeconds(1.0).TotalMilliseconds);
									bRet = oSvcClient.DownloadFile(selectedSasFileViewModel, remoteFilePath);
								}
								if (!bRet)
								{
									MessageBoxBase.ShowWarnningLevelMessage(
										GetString("MessageBoxText.W_FileDownloadFailed"),
										MessageBoxButton.OK, null, "#AppName#");
									return;
								}

								// The file is opened from the application-data cache folder,
								// joined with the backslash form of the relative path.
								filePath = Path.Combine(cachePath, remoteFilePath);
							}
							catch (Exception exception)
							{
								// Download exceptions are handled here, leaving filePath empty so
								// the method returns at the empty-path check.
								HandleException(exception, true);
							}
							finally
							{
								oSvcClient.Close();
							}
						}
					}
					catch (SasException sasEx)
					{
						HandleException(sasEx, true);
						return;
					}
					catch (Exception exception)
					{
						HandleException(exception, true);
						return;
					}
				}
				else if (serverType == EnumServerType.SharedFolder)
				{
					// A shared-folder file is used only if a cached copy already exists; nothing
					// is downloaded.
					string relativeFilePath = System.IO.Path.Combine(selectedSasFileViewModel.SasFile.Directory,
						selectedSasFileViewModel.SasFile.FileName).Replace(@"\", "/").TrimStart('/');

					string localFilePath = System.IO.Path.Combine(System.IO.Path.Combine(AppManagerBase.DataFolder, "Cache"),
						relativeFilePath.Replace("/", @"\").TrimStart(@"\".ToCharArray()));
					localFilePath = CommonIO.GetPathWithLongPathPrefix(localFilePath);

					if (System.IO.File.Exists(localFilePath))
					{
						// Open the file in cache dir.
						filePath = localFilePath;
					}
				}

				if (string.IsNullOrWhiteSpace(filePath))
				{
					return;
				}

				// Opens the file so that it replaces the window content, and passes the selected
				// server file along.
				OpenFileInSameWindow(filePath, true, selectedSasFileViewModel.SasFile);
			}
			finally
			{
				// The progress window is closed on every path, including the early returns.
				m_oProgressMessage.Close();
			}
		}



		/// <summary>
		/// 編集状態だったらファイルオープン部品を、編集していない状態だったら
		/// ファイルオープン部品(同じウィンドウ)を表示する
		/// </summary>
		/// <param name="sFileName"></param>
		private void OpenFileInSameWindow(string sFileName, bool bReplaceWindowContent = false, SasFile oSelectedSasFile = null)
		{
			// While a file is being edited, the short Open overload is used; otherwise the file is
			// opened here under the auto-save lock.
			if (this.IsEditing)
			{
				this.Open(sFileName);
			}
			else
			{
				try
				{
					lock (this.m_oAutoSave.LockObject)
					{
						// Holds the auto-save lock and waits on the auto-save object, so an
						// automatic save cannot run while the file is being opened.
						this.m_oAutoSave.Wait();

						// ライセンス認証
						this.Activation();

						string sError;
						if (!MLDesign.Manager.App.CanStartUpEdition(out sError))
						{
							MessageBoxBase.ShowWarnningLevelMessage(sError,
								MessageBoxButton.OK, null, "#AppName#");
							return;
						}
						// The file type is taken from the file name before the full Open overload
						// is called.
						var eFileType = Library.GetFileType(sFileName);
						this.Open(sFileName, eFileType, false, false, false, bReplaceWindowContent, oSelectedSasFile, false);
					}
				}
				catch (Exception ex)
				{
					HandleException(ex, true);
				}
			}
		}
	}


}
