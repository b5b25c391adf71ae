/*
 * Shows this manager's modal settings dialogs and writes their results back into the design. Most
 * methods follow one pattern: clone the input, hand the clone to the dialog (often as its
 * DataContext), and apply it to the caller's data only when the dialog returns OK. An Error
 * result, or any exception thrown on the way, is passed to HandleException with a message key and
 * returned as Error. SetLayout is the exception: it takes an undo snapshot first, then converts
 * the layout on a printer change, adds or removes RFID objects and variables, and reports removed
 * variable numbers before registering that snapshot. ImportGlobal and ExportGlobal return Error on
 * an exception without reporting it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Ribbon;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.UI.Dialog;
using TELRIVIA.MLV5.MLDesign.Design.UI.View;


namespace TELRIVIA.MLV5.MLDesign.Design
{
	/// <summary>
	/// デザインマネージャークラス。
	/// </summary>
	public partial class Manager : Common.Design.ManagerBase
	{
		#region レイアウト変更ダイアログ

		/// <summary>
		/// レイアウト変更ダイアログを表示します。
		/// </summary>
		/// <returns>実行結果。</returns>
		public EnumResult SetLayout()
		{
			// The undo snapshot below is built from a clone before the dialog opens, so it holds
			// the layout as it was. It is registered by oBufferInfo.Regist() only at the end of
			// the OK path, after every change has been applied.
			try
			{
				// Undoバッファ情報に現在の設定を登録
				DesignUndoBufferInfo oBufferInfo = UndoBufferLayoutSettings(Settings.Clone());

				// The DPI is captured before anything changes. The driver conversion calls below
				// need this original value, and on the same-model path Settings.PrinterDpm has
				// already been overwritten by the time the conversion runs.
				double dOriginalDpm = Settings.PrinterDpm;

				#region レイアウト変更ダイアログ表示
				// The dialog edits this separate clone. Settings keeps its old values until the OK
				// path copies fields across, which lets the later checks compare the old settings
				// against the new ones.
				DesignSettings oSettings
					= Settings.Clone() as DesignSettings;

				Exception oException;
				// The clone is passed by ref, so the dialog may hand back a different
				// DesignSettings instance. A failure is reported through the out exception, not
				// thrown.
				EnumResult emResult = new SetLayout(ref oSettings).ShowDialog(out oException);

				// Only OK and Error are handled. Any other result, such as a cancel, changes
				// nothing and is returned to the caller as is.
				switch (emResult)
				{
					case EnumResult.OK:
						#region OK
						// 複数ラベル発行設定が変更された場合
						if (Settings.MultipleSettings.IsMultiple != oSettings.MultipleSettings.IsMultiple)
						{
							// This change is detected by comparing against Settings, which still
							// holds the old value. It is reported with the undo buffer item before
							// any other part of the layout is touched.
							MLV5.MLDesign.Manager.Input.MultipleChanged(
								oSettings.MultipleSettings.IsMultiple, oBufferInfo.BufferItem);
						}

						// 使用変数のリストを退避
						ArrayOfVariable oArrayOfVariableSource = MLV5.MLDesign.Manager.Variable.GetVariables();
						// A cloned copy is taken before any RFID variable removal. It is compared
						// later against oArrayOfVariableSource, which is handed to the
						// RemoveRFIDVariable calls, and any number present only in the copy is
						// treated as removed.
						ArrayOfVariable oArrayOfVariableCopy =
							(MLV5.MLDesign.Manager.Variable.GetVariables().Clone() as ArrayOfVariable);

					    // This list is filled only when the variable count has changed. It carries
					    // the removed numbers to VariableChanged.
					    List<VariableNumber> oArrayOfTargetWork = new List<VariableNumber>();

                        //プリンタ情報、プリントドライバー情報取得
					    PrinterInfo printerInfo;
					    // These are declared without values. Each branch assigns the ones it reads
					    // before use, which satisfies C# definite assignment.
					    bool sheetVariableLabel;
					    PrinterSettings printerDriverInfo;



						// A new printer model takes the full path: the layout is converted while
						// notifications are held by BeginInit. The same model takes the lighter
						// path in the else branch.
						if (Settings.PrinterModel != oSettings.PrinterModel)
						{
							// This marks the undo record as a printer change, so it is flagged
							// differently from a plain layout edit.
							oBufferInfo.PrinterChanged = true;

							#region プリンタ変更

							// The finally block pairs every BeginInit with an EndInit even if a
							// conversion throws. The exception then reaches the outer catch, which
							// returns Error without registering the undo snapshot.
							try
							{
								// プリンタ情報取得
								printerInfo = MLV5.MLDesign.Manager.Printer.Printers[oSettings.PrinterModel].PrinterInfo;

								//レイアウト設定ごとDBに戻すためにReadLock
								Settings.BeginInit();

								//オブジェクトのプロパティ通知をInit
								foreach (DesignObject designObjectF in Settings.FrontSettings.DesignObjects)
								{
									// BeginInit is called on every object on both sides. The
									// finally block below ends the init on each object in the same
									// collections.
									designObjectF.BeginInit();
								}

								foreach (DesignObject designObjectB in Settings.BackSettings.DesignObjects)
								{
									designObjectB.BeginInit();
								}

								// The flag is read from the dialog's new sheet settings, not the
								// current ones. It steers both the RFID handling and whether
								// relative positions are reset.
								sheetVariableLabel = oSettings.SheetSettings.IsVariableLabel;
								#region ラベル設定のコピー

								if (Settings.DeviceType == EnumDeviceType.TelriviaPrinter)
								{
									// For label printers, the layout is converted while Settings
									// still holds the old DPI and duplex values. Only after that
									// are the new model, DPI and duplex values written. Swapping
									// this order would convert from the new values instead of the
									// old.
									ConvertLayoutParameter(
										Settings, Settings.PrinterDpm, Settings.PrinterBothSide, printerInfo,
										oArrayOfVariableSource, true, false);
									Settings.PrinterModel = oSettings.PrinterModel;
									Settings.PrinterDpm = oSettings.PrinterDpm;	
									Settings.PrinterBothSide = oSettings.PrinterBothSide;
									// Called only after the model, DPI and duplex values have been
									// written. The variable list is filtered against the new
									// printer's info.
									RemoveRFIDVariable(oArrayOfVariableSource, printerInfo, true, sheetVariableLabel);
								}
								else
								{
									// The driver settings are built from the model chosen in the
									// dialog. They are used only by the conversion call that
									// follows.
									printerDriverInfo = oSettings.CreatePrinterModelSettings();

									// This receives dOriginalDpm and HasBack, not the dialog's
									// values, so the layout is converted starting from the
									// geometry it was designed for.
									ConvertPrinterDriverLayoutParameter(
										Settings, dOriginalDpm, HasBack, printerInfo,
										printerDriverInfo, oArrayOfVariableSource, true, true);

									//MLV.MLFile.DefaultPrinter  の更新.
									//(UpdateLabelCount () 内で使用しているため先に更新の必要あり)
									MLV5.MLDesign.Manager.File.MLFile.DefaultPrinter = Settings.PrinterModel;
									// On driver devices the RFID variable check always runs with
									// both flags false, whatever the sheet type.
									RemoveRFIDVariable(oArrayOfVariableSource, printerInfo, false, false);
								}
								#endregion

								#region RFIDオブジェクトの追加・削除

								if (Settings.SheetSettings.SheetTypeID != oSettings.SheetSettings.SheetTypeID)
								{
									if (sheetVariableLabel)
									{
										// On a variable-label sheet, RFID objects are removed from
										// the collection returned by GetDesignObjects(false).
										MLV5.MLDesign.Manager.Design.DeleteRFIDObject(Settings.GetDesignObjects(false));
									}
									else if (oSettings.SheetSettings.AddRFIDObj)
									{
										// Otherwise an RFID object is inserted only when the new
										// sheet settings ask for one.
										MLV5.MLDesign.Manager.Design.InsertRFIDObject(
											oSettings.SheetSettings, false, EnumICChip.None);
									}
								}
								#endregion

								#region オブジェクトの位置設定初期化

								// 可変レイアウトラベルOFFで印刷デザインを初期化
								if (!(sheetVariableLabel))
								{
									// With variable layout off, only the front objects' relative
									// settings are reset. Back objects are left as they are.
									Settings.FrontSettings.DesignObjects.InitRelativeSettings();
								}
								#endregion

								// The remaining dialog values are copied only after every
								// comparison that needs the old values has run.
								Settings.SheetSettings = oSettings.SheetSettings;
								Settings.MultipleSettings = oSettings.MultipleSettings;
								Settings.PrintDetailSettings = oSettings.PrintDetailSettings;
								Settings.BackPrintDetailSettings = oSettings.BackPrintDetailSettings;
								// Any result of applying the global information file is discarded.
								SetGlobalInformationFile(oSettings.GlobalInformationFile, out _);
							}
							finally
							{
								// Notifications are released on Settings first, and then on each
								// design object.
								Settings.EndInit();
								//Init解除
								foreach (DesignObject designObjectF in Settings.FrontSettings.DesignObjects)
								{
									designObjectF.EndInit();
								}

								foreach (DesignObject designObjectB in Settings.BackSettings.DesignObjects)
								{
									designObjectB.EndInit();
								}

								// PrinterModel is written again after EndInit, even though the
								// label-printer branch already set it during init. Views that ignored the
								// write made while notifications were held still see this write.
								// The two Notify calls then refresh the front view for the new
								// printer.
								Settings.PrinterModel = oSettings.PrinterModel;
								m_oDesignFrontView.ViewModel.NotifySettingsChanged();
								m_oDesignFrontView.ViewModel.NotifyPrinterChanged();
							}
							#endregion
						}
						else
						{
							// Same printer model: no init block is opened here, so each write
							// below takes effect immediately.
							sheetVariableLabel = oSettings.SheetSettings.IsVariableLabel;

							// 用紙タイプが変更された場合
							#region 用紙タイプ変更
							if (Settings.SheetSettings.SheetTypeID != oSettings.SheetSettings.SheetTypeID)
							{
								#region RFIDオブジェクトの追加・削除
								if (sheetVariableLabel)
								{
									MLV5.MLDesign.Manager.Design.DeleteRFIDObject(Settings.GetDesignObjects(false));
									// The printer is looked up by the dialog's model. The null
									// check guards only the variable removal, and the
									// settings-changed notification is raised either way.
									printerInfo = MLV5.MLDesign.Manager.Printer.Printers[oSettings.PrinterModel].PrinterInfo;
									if (printerInfo != null)
									{
										RemoveRFIDVariable(oArrayOfVariableSource, printerInfo, false, sheetVariableLabel);
									}
									m_oDesignFrontView.ViewModel.NotifySettingsChanged();
								}
								else if (oSettings.SheetSettings.AddRFIDObj)
								{
									MLV5.MLDesign.Manager.Design.InsertRFIDObject(
										oSettings.SheetSettings, false, EnumICChip.None);
								}
								#endregion
							}
							#endregion

							#region オブジェクトの位置設定初期化
							// 可変レイアウトラベルOFFで印刷デザインを初期化

							if (!(sheetVariableLabel))
							{
								// As on the printer-change path, only the front objects are reset,
								// and only when variable layout is off.
								Settings.FrontSettings.DesignObjects.InitRelativeSettings();
							}
							#endregion

							// The sheet-type check above has already run, so overwriting
							// SheetSettings here no longer affects which RFID branch was chosen.
							Settings.PrinterModel = oSettings.PrinterModel;
							Settings.PrinterDpm = oSettings.PrinterDpm;
							Settings.SheetSettings = oSettings.SheetSettings;
							Settings.MultipleSettings = oSettings.MultipleSettings;
							Settings.PrintDetailSettings = oSettings.PrintDetailSettings;
							Settings.BackPrintDetailSettings = oSettings.BackPrintDetailSettings;
							SetGlobalInformationFile(oSettings.GlobalInformationFile, out _);

							// Only driver devices get the driver conversion and the color printer
							// settings. Label printers with the same model skip it.
							if (Settings.DeviceType == EnumDeviceType.ColorPrinter)
							{
								// プリンタ情報、プリントドライバー情報取得
								printerInfo = MLV5.MLDesign.Manager.Printer.Printers[oSettings.PrinterModel].PrinterInfo;
								printerDriverInfo = oSettings.CreatePrinterModelSettings();

								ConvertPrinterDriverLayoutParameter(
									Settings, dOriginalDpm, HasBack, printerInfo,
									printerDriverInfo, oArrayOfVariableSource, true, true);
								// The color printer settings are copied only after the conversion,
								// so the conversion runs against the previous values.
								Settings.ColorPrinterSettings = oSettings.ColorPrinterSettings;

								RemoveRFIDVariable(oArrayOfVariableSource, printerInfo, false, false);

								m_oDesignFrontView.ViewModel.NotifySettingsChanged();
								m_oDesignFrontView.ViewModel.NotifyPrinterChanged();
							}

							// The object bar is refreshed only on the same-model path.
							MLV5.MLDesign.Manager.Window.UpdateObjectBar();
						}

						// Undoバッファ情報を更新
						MLV5.MLDesign.Manager.Input.DesignChanged(oBufferInfo.BufferItem);

						#region 削除された最大変数テーブル番号を収集

					    // Variable renumbering only runs when the count changed, including when
					    // RFID removal emptied the list.
					    if (oArrayOfVariableSource != null && oArrayOfVariableCopy != null &&
					        oArrayOfVariableCopy.Count() != oArrayOfVariableSource.Count())
					    {
					        // Example: the copy holds four variables numbered 1, 2, 3 and 4, and
					        // the source keeps 1 and 3. The counts differ (4 against 2), so the
					        // work list becomes [2, 4]. If the list gains and loses the same
					        // number of variables, the counts match and nothing is collected.
					        foreach (VariableItem oVariableItem in oArrayOfVariableCopy)
					        {
					            // This collects the distinct numbers of the removed variables.
					            // Duplicates are skipped, so each number is reported once.
					            if (!oArrayOfVariableSource.Cast<VariableItem>().Any(
					                    o => o.Number.Equals(oVariableItem.Number)) &&
					                !oArrayOfTargetWork.Contains(oVariableItem.Number))
					            {
					                // Numbers are added in the order they appear in the copy.
					                oArrayOfTargetWork.Add(oVariableItem.Number);
					            }
					        }

					        // Variable-change propagation applies only to layout and head/tail files.
					        // Other file types keep the reduced list without notifying.
					        if (MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout ||
					            MLV5.MLDesign.Manager.File.FileType == EnumFileType.HeadTail)
					        {
					            // The list can still be empty when the count grew rather than
					            // shrank, so VariableChanged is skipped in that case.
					            if (oArrayOfTargetWork.Count > 0)
					            {
					                MLV5.MLDesign.Manager.Design.VariableChanged(
					                    oArrayOfTargetWork, oBufferInfo.BufferItem);
					            }
					        }
					    }
						#endregion

						// Registration comes last, after DesignChanged and VariableChanged have
						// recorded against the same buffer item, so all of it undoes as one step.
						oBufferInfo.Regist();

						#endregion
						break;

					case EnumResult.Error:
						// The dialog caught the error itself and passed it out. It is reported
						// here and Error is returned.
						HandleException("Message.E_SetLayout", oException);
						break;
				}
				#endregion

				// OK tells the caller that Settings now holds the dialog's layout.
				return emResult;
			}
			catch (Exception oException)
			{
				// This also catches exceptions that the printer-change path rethrows after its
				// finally block. In that case the undo snapshot is never registered.
				HandleException("Message.E_SetLayout", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region プリンタ選択ダイアログ

		/// <summary>
		/// プリンタ選択ダイアログを表示します。
		/// </summary>
		/// <param name="oSettings">設定情報。</param>
		/// <param name="oPrinterInfo">プリンタ情報。</param>
		/// <param name="bUnselectPrinter">新規作成ダイアログより表示するならtrue、そうでないならfalse。</param>
		/// <param name="eMLFileFormat">ML5ファイルフォーマット。</param>
		/// <param name="eMLFileVersion">ML5ファイルバージョン。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SelectPrinter(
			DesignSettings oSettings, out PrinterInfo oPrinterInfo,
			bool bUnselectPrinter, EnumMLFileFormat? eMLFileFormat = null,
			EnumMLFileVersion? eMLFileVersion = null)
		{
			// Set to null first, so every return path other than a successful OK leaves the caller
			// with no printer.
			oPrinterInfo = null;

			try
			{
				#region プリンタ選択ダイアログ表示

				SelectPrinter oDialog;

				// UFORM専用定義
				if (oSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
				{
					// For label printers, the dialog receives a clone plus the new-file flag,
					// format and version directly.
					oDialog = new SelectPrinter(
						oSettings.Clone() as DesignSettings, bUnselectPrinter, eMLFileFormat, eMLFileVersion);
				}
					// ドライバー定義
				else
				{
					// For driver devices, a parameter object is built from the current model and a
					// clone. The remaining arguments are empty strings, zero and LocalPrinter.
					SelectPrinterParam oDateContext = SelectPrinterParam.CreatePrinterDriver(
						oSettings.PrinterModel, oSettings.Clone() as DesignSettings, string.Empty, string.Empty, 0, EnumPrintDestination.LocalPrinter, string.Empty, string.Empty, string.Empty);
					// When no printer items are found, a warning is shown and Error is returned
					// without opening the dialog and without calling HandleException.
					if (oDateContext.PrinterItems == null)
					{
						// 印刷に使用可能なデバイスが見つかりませんでした。
						MessageBoxBase.ShowWarnningLevelMessage(
							Common.Print.StringResource.MessageBoxText.InstalledPrintersNotFound);
						return EnumResult.Error;
					}

					oDialog = new SelectPrinter(oDateContext);
				}

				// プリンタ選択ダイアログを表示
				Exception oException;
				EnumResult emResult = oDialog.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						// OKがクリックされた場合は選定された機種を返します
						oPrinterInfo = (oDialog.DataContext as PrinterInfo);
						break;

					case EnumResult.Error:
						HandleException("Message.E_SelectPrinter", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SelectPrinter", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region 印刷詳細設定ダイアログ

		/// <summary>
		/// 印刷詳細設定ダイアログを表示します。
		/// </summary>
		/// <param name="sPrinterModel">プリンタモデル。</param>
		/// <param name="eUnit">単位。</param>
		/// <param name="oDesignSettings">設定情報。</param>
		/// <param name="oFormatFileVersionData">各フォーマットのバージョンのデータクラス。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetPrintDetail(
			string sPrinterModel, EnumCoordinateUnit eUnit, DesignSettings oDesignSettings,
			FormatFileVersionData oFormatFileVersionData)
		{
			try
			{
				#region ダイアログ表示

				// Only the clone is edited. The caller's oDesignSettings is changed in place on
				// OK, since it is not passed by ref.
				DesignSettings oSettings = oDesignSettings.Clone() as DesignSettings;

				Exception oException;
				EnumResult emResult =
					new SetPrintDetail(sPrinterModel, eUnit, oFormatFileVersionData) { DataContext = oSettings }.
						ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						// For label printers, changing any gap, cut, fill or perforation value
						// marks the sheet type as custom (ID 0). Print details then no longer
						// match a predefined sheet. Driver devices keep their sheet type.
						if (oDesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
						{
							// Label sheets compare the three gap values, and every other sheet
							// type compares the cut position.
							if (oDesignSettings.SheetSettings.SheetType == EnumSheetType.Label)
							{
								// ラベル間ギャップ(V)、ラベル間ギャップ(L)、ラベル間ギャップ(R)のいずれかが変更された場合
								if (oDesignSettings.PrintDetailSettings.LabelGapV
									!= oSettings.PrintDetailSettings.LabelGapV ||
									oDesignSettings.PrintDetailSettings.LabelGapL
									!= oSettings.PrintDetailSettings.LabelGapL ||
									oDesignSettings.PrintDetailSettings.LabelGapR
									!= oSettings.PrintDetailSettings.LabelGapR)
								{
									oDesignSettings.SheetSettings.SheetTypeID = 0;	// 用紙タイプ変更：カスタム
								}
							}
							else
							{
								// カットポジションが変更された場合
								if (oDesignSettings.PrintDetailSettings.CutPos
									!= oSettings.PrintDetailSettings.CutPos)
								{
									oDesignSettings.SheetSettings.SheetTypeID = 0;	// 用紙タイプ変更：カスタム
								}
							}

							// 塗り潰し線表示、塗り潰し線範囲、切り取り線表示、切り取り線位置のいずれかが変更された場合
							if (oDesignSettings.PrintDetailSettings.HasAreaFillDisplay
								!= oSettings.PrintDetailSettings.HasAreaFillDisplay ||
								oDesignSettings.PrintDetailSettings.AreaFillTopRange
								!= oSettings.PrintDetailSettings.AreaFillTopRange ||
								oDesignSettings.PrintDetailSettings.HasPerforatedLineDisplay
								!= oSettings.PrintDetailSettings.HasPerforatedLineDisplay ||
								oDesignSettings.PrintDetailSettings.PerforatedLinePos
								!= oSettings.PrintDetailSettings.PerforatedLinePos)
							{
								oDesignSettings.SheetSettings.SheetTypeID = 0;	// 用紙タイプ変更：カスタム
							}
						}

						// The new details are copied after the comparisons, because those
						// comparisons read the old values from oDesignSettings. Example: LabelGapV
						// going from 2 to 3 on a label sheet sets SheetTypeID to 0, and then the
						// new details are stored.
						oDesignSettings.PrintDetailSettings = oSettings.PrintDetailSettings;
						oDesignSettings.BackPrintDetailSettings = oSettings.BackPrintDetailSettings;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetPrintDetail", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetPrintDetail", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region 複数ラベル発行ダイアログ

		/// <summary>
		/// 複数ラベル発行ダイアログを表示します。
		/// </summary>
		/// <param name="oDesignSettings">設定情報。</param>
		/// <param name="oMultipleSettings">複数ラベル発行設定。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetMulti(DesignSettings oDesignSettings, ref MultipleSettings oMultipleSettings)

		{
			try
			{
				#region ダイアログ表示

				// The caller's reference is replaced only on OK, so a cancel leaves the original
				// instance untouched.
				MultipleSettings oSettings = oMultipleSettings.Clone() as MultipleSettings;

				Exception oException;
				EnumResult emResult =
					new SetMulti(oDesignSettings) { DataContext = oSettings }.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						oMultipleSettings = oSettings;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetMulti", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetMulti", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region サイクリック数設定ダイアログ

		/// <summary>
		/// サイクリック数設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oCdAutomaticSettings">サイクリック数の自動設定情報。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetCdParam(DependencyObject oOwner, ref CdAutomaticSettings oCdAutomaticSettings)
		{
			try
			{
				#region ダイアログ表示

				CdAutomaticSettings oSettings = oCdAutomaticSettings.Clone() as CdAutomaticSettings;

				Exception oException;
				EnumResult emResult =
					new SetCdParam { Owner = Window.GetWindow(oOwner), DataContext = oSettings }.ShowDialog(
						out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						oCdAutomaticSettings = oSettings;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetCdParam", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetCdParam", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region プリンタ　文字フォント設定ダイアログ

		/// <summary>
		/// プリンタフォント設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oArrayOfPrinterFontSettings">プリンタ基本フォント設定リスト。</param>
		/// <param name="oArrayOfText">文字リスト。</param>
		/// <param name="oDesignObjects">設定オブジェクトデザインリスト。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetPrnFont(
			DependencyObject oOwner, ref IEnumerable<PrinterFontSettings> oArrayOfPrinterFontSettings,
			ref IEnumerable<Text> oArrayOfText, ref ArrayOfDesignObject oDesignObjects)
		{
			try
			{
				#region ダイアログ表示

				// ToList makes a new list that holds the same PrinterFontSettings instances. Only
				// the list itself and the cloned design objects are separate from the caller's
				// data.
				List<PrinterFontSettings> oSettings = oArrayOfPrinterFontSettings.ToList();
				// The text list is handed to the dialog, but nothing is written back to
				// oArrayOfText.
				List<Text> oTexts = oArrayOfText.ToList();
				ArrayOfDesignObject oTempDesignObjects = oDesignObjects.Clone() as ArrayOfDesignObject;

				Exception oException;
				EnumResult emResult
					= new SetPrnFont
					{
						Owner = Window.GetWindow(oOwner),
						DataContext = oSettings,
						TargetTexts = oTexts,
						DesignObjects = oTempDesignObjects
					}.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK
						// On OK, the caller's sequence is replaced by the list the dialog edited,
						// and the design objects by the edited clone.
						oArrayOfPrinterFontSettings = oSettings;
						oDesignObjects = oTempDesignObjects;
						break;
					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetPrnFont", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetPrnFont", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region WindowsフォントTTF・TTE・OTF　文字フォント設定ダイアログ

		/// <summary>
		/// WindowsフォントTTF・TTE・OTF　文字フォント設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oArrayOfWindowsFontSettings">プリンタ基本フォント設定リスト。</param>
		/// <param name="oArrayOfText">文字リスト。</param>
		/// <param name="oDesignObjects">設定オブジェクトデザインリスト。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetWinFont(
			DependencyObject oOwner, ref IEnumerable<WindowsFontSettings> oArrayOfWindowsFontSettings,
			ref IEnumerable<Text> oArrayOfText, ref ArrayOfDesignObject oDesignObjects)
		{
			try
			{
				#region ダイアログ表示

				// Same pattern as SetPrnFont: a new list over the same setting instances, plus a
				// cloned object collection.
				List<WindowsFontSettings> oSettings = oArrayOfWindowsFontSettings.ToList();
				List<Text> oTexts = oArrayOfText.ToList();
				ArrayOfDesignObject oTempDesignObject = oDesignObjects.Clone() as ArrayOfDesignObject;

				Exception oException;
				EnumResult emResult
					= new SetWinFont
					{
						Owner = Window.GetWindow(oOwner),
						DataContext = oSettings,
						TargetTexts = oTexts,
						DesignObjects = oTempDesignObject
					}.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK
						// The text list is again left as it was. Only the font list and the design
						// objects are returned.
						oArrayOfWindowsFontSettings = oSettings;
						oDesignObjects = oTempDesignObject;
						break;
					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetWinFont", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetWinFont", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region WindowsフォントGDI　文字フォント設定ダイアログ

		/// <summary>
		/// WindowsフォントGDI　文字フォント設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oArrayOfWindowsGDIFontSettings">WindowsフォントGDI基本フォント設定リスト。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetWinFontGDI(
			DependencyObject oOwner, ref IEnumerable<WindowsFontGDISettings> oArrayOfWindowsGDIFontSettings)
		{
			try
			{
				#region ダイアログ表示

				// The dialog edits a new list. The caller's reference is swapped for it only on
				// OK.
				List<WindowsFontGDISettings> oSettings = oArrayOfWindowsGDIFontSettings.ToList();

				Exception oException;
				EnumResult emResult
					= new SetWinFontGDI { Owner = Window.GetWindow(oOwner), DataContext = oSettings }.ShowDialog(
						out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK
						oArrayOfWindowsGDIFontSettings = oSettings;
						break;
					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetWinFontGDI", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetWinFontGDI", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region シンボル作成ウィザード

		/// <summary>
		/// シンボル作成ウィザードダイアログを表示します。
		/// </summary>
		/// <param name="oDesignObject">デザインオブジェクト。</param>
		/// <param name="oBufferInfo">デザイン用Undoバッファ情報。</param>
		/// <param name="oBufferInfoRFID">RFID用Undoバッファ情報。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetSymbolWizard(
			out DesignObject oDesignObject, DesignUndoBufferInfo oBufferInfo,
			DesignUndoBufferInfo oBufferInfoRFID)
		{
			// Cleared first, so the caller sees null unless the wizard returns OK.
			oDesignObject = null;

			try
			{
				// The wizard receives both undo buffers, one for the design and one for RFID.
				var oDialog = new SymbolWizard(oBufferInfo, oBufferInfoRFID);

				Exception oException;
				EnumResult emResult = oDialog.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						// The created object is read from the wizard's DataContext with an as
						// cast.
						oDesignObject = (oDialog.DataContext as DesignObject);
						break;

					case EnumResult.Error:
						HandleException("Message.E_SetSymbolWizard", oException);
						break;
				}
				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetSymbolWizard", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region 画像加工設定ダイアログ

		/// <summary>
		/// 画像加工設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oObject">デザインオブジェクト。</param>
		/// <param name="bIsPreview">True：表示のみ、False：設定可能</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetGraphicAdjust(DependencyObject oOwner, ref DesignObject oObject, bool bIsPreview)
		{
			try
			{
				#region ダイアログ表示

				// The dialog works on a clone, so preview mode or a cancel never alters the
				// original object.
				DesignObject oTempObject = oObject.Clone() as DesignObject;

				Exception oException;
				EnumResult emResult
					= new SetGraphicAdjust(bIsPreview)
					{
						Owner = Window.GetWindow(oOwner),
						DataContext = oTempObject
					}.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						// Only the graphic adjustment is copied into the caller's existing object.
						// The reference itself is not replaced.
						oObject.SimpleGraphicAdjust = oTempObject.SimpleGraphicAdjust;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetGraphicAdjust", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetGraphicAdjust", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region ソフト設定のインポート

		/// <summary>
		/// ソフト設定インポートダイアログを表示します。
		/// </summary>
		/// <returns>実行結果。</returns>
		public EnumResult ImportGlobal()
		{
			try
			{
				string sPath;
				// The chosen path comes back through the out parameter but is not used here.
				EnumResult emResult = new ImportGlobal().ShowDialog(out sPath);
				if (emResult == EnumResult.OK)
				{
					MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_CompleteImport"));
				}
				return emResult;
			}
			catch
			{
				// The exception is swallowed without a message. The caller sees only Error.
				return EnumResult.Error;
			}
		}

		#endregion

		#region ソフト設定のエクスポート

		/// <summary>
		/// ソフト設定エクスポートダイアログを表示します。
		/// </summary>
		/// <returns>実行結果。</returns>
		public EnumResult ExportGlobal()
		{
			try
			{
				string sPath;
				// As with import, the path returned by the dialog is ignored.
				EnumResult emResult = new ExportGlobal().ShowDialog(out sPath);

				if (emResult == EnumResult.OK)
				{
					MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_CompleteExport"));
				}
				return emResult;
			}
			catch
			{
				// No message is shown for an exception here either.
				return EnumResult.Error;
			}
		}

		#endregion

		#region 項目表示設定

		/// <summary>
		/// 項目表示設定ダイアログを表示します。
		/// </summary>
		/// <param name="bIsBackSheet">裏面ならtrue、そうでないならfalse。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetDisplayItem(bool bIsBackSheet)
		{
			try
			{
				//設定反映用にデータをコピー
				DisplayItemSettings oDisplayItemSettings =
				(Settings.GetDisplaySettings(bIsBackSheet).ItemSettings.Clone() as DisplayItemSettings);

				#region PlaceOnSheetのオブジェクトの有り無しを判断

				// This counts the objects on the chosen side whose PlaceOnSheet is false. The
				// dialog is told whether at least one exists. Example: three front objects, one of
				// them off the sheet, gives a count of 1 and passes true.
				int iPObjCount;

				if (!bIsBackSheet)
				{
					iPObjCount = Settings.FrontSettings.DesignObjects.Where(
						oObject => oObject.PlaceOnSheet == false).Count();
				}
				else
				{
					iPObjCount = Settings.BackSettings.DesignObjects.Where(
						oObject => oObject.PlaceOnSheet == false).Count();
				}

				#endregion

				#region ダイアログ表示同時にデータ格納

				Exception oException;

				EnumResult emResult =
					new SetDisplayItem(iPObjCount > 0 ? true : false) { DataContext = oDisplayItemSettings }.
					ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK
						// The edited copy replaces the item settings on the same side that was
						// counted above.
						Settings.GetDisplaySettings(bIsBackSheet).ItemSettings = oDisplayItemSettings;
						break;
					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetDisplayItem", oException);
						break;
				}

				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetDisplayItem", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region キャラクタディスクリプション設定ダイアログ

		/// <summary>
		/// キャラクタディスクリプション設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oData">バーコードデータ。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetCharDescription(DependencyObject oOwner, Barcode oData)
		{
			try
			{
				#region ダイアログ表示

				// GuardbarEnabled opens the description type dialog, while Exist and
				// GuardbarDisabled open the font dialog. Any other value returns OK without
				// showing a dialog.
				switch (oData.AddCharDescription)
				{
					case EnumAddCharDescription.GuardbarEnabled:
						CharDescriptionTypeSettings oCharDescriptionTypeSettings
							= (oData.CharDescriptionTypeSettings.Clone() as CharDescriptionTypeSettings);

						Exception oExceptionChangeMode;
						EnumResult emResultChangeMode
							= new SetCharDescriptionType
							{
								DataContext = oCharDescriptionTypeSettings,
								Owner = Window.GetWindow(oOwner)
							}.ShowDialog(out oExceptionChangeMode);

						switch (emResultChangeMode)
						{
							case EnumResult.OK:
								#region OK

								oData.CharDescriptionTypeSettings = oCharDescriptionTypeSettings;
								break;

							#endregion

							case EnumResult.Error:
								HandleException("Message.E_SetCharDescription", oExceptionChangeMode);
								break;
						}
						// Each case returns from inside the switch, so no code runs after it.
						return emResultChangeMode;

					case EnumAddCharDescription.Exist:
					case EnumAddCharDescription.GuardbarDisabled:
						CharDescriptionFontSettings oCharDescriptionFontSettings
							= (oData.CharDescriptionFontSettings.Clone() as CharDescriptionFontSettings);

						Exception oExceptionActivation;
						EnumResult emResultActivation
							= new SetCharDescriptionFont
							{
								DataContext = oCharDescriptionFontSettings,
								Owner = Window.GetWindow(oOwner)
							}.ShowDialog(out oExceptionActivation);

						switch (emResultActivation)
						{
							case EnumResult.OK:
								#region OK

								oData.CharDescriptionFontSettings = oCharDescriptionFontSettings;
								break;

							#endregion

							case EnumResult.Error:
								HandleException("Message.E_SetCharDescription", oExceptionActivation);
								break;
						}
						return emResultActivation;

					default:
						// No dialog is shown and nothing changes, but the caller still receives
						// OK.
						return EnumResult.OK;
				}
				#endregion
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetCharDescription", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region バーレシオ設定ダイアログ

		/// <summary>
		/// バレーシオ設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oData">バーコードデータ。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetBarRatio(DependencyObject oOwner, ref Barcode oData)
		{
			try
			{
				#region ダイアログ表示

				// The whole barcode is cloned for the dialog, but only the four bar and space
				// widths are copied back on OK.
				Barcode oTempBarcode = (oData.Clone() as Barcode);

				Exception oException;
				EnumResult emResult
					= new SetBarRatio { DataContext = oTempBarcode, Owner = Window.GetWindow(oOwner) }.ShowDialog(
						out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						// oData is passed by ref but is not reassigned. The original instance is
						// updated in place.
						oData.NarrowSpace = oTempBarcode.NarrowSpace;
						oData.WideSpace = oTempBarcode.WideSpace;
						oData.NarrowBar = oTempBarcode.NarrowBar;
						oData.WideBar = oTempBarcode.WideBar;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetBarRatio", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetBarRatio", oException);
				return EnumResult.Error;
			}
		}

		#endregion

		#region 文字列送り方向と文字列間隔設定ダイアログ

		/// <summary>
		/// 文字列送り方向と文字列間隔設定ダイアログを表示します。
		/// </summary>
		/// <param name="oOwner">オーナー。</param>
		/// <param name="oDesignObject">デザインオブジェクト。</param>
		/// <returns>実行結果。</returns>
		public EnumResult SetPrintPosition(DependencyObject oOwner, ref DesignObject oDesignObject)
		{
			try
			{
				#region ダイアログ表示

				// The dialog edits a clone of the object.
				DesignObject oTempDesignObject = oDesignObject.Clone() as DesignObject;

				Exception oException;
				EnumResult emResult = new SetPrintPosition
				{
					Owner = Window.GetWindow(oOwner),
					DataContext = oTempDesignObject
				}.ShowDialog(out oException);

				switch (emResult)
				{
					case EnumResult.OK:
						#region OK

						// On OK the caller's reference is swapped for the clone. Any other code
						// holding the old instance does not see the change.
						oDesignObject = oTempDesignObject;
						break;

					#endregion

					case EnumResult.Error:
						HandleException("Message.E_SetPrintPosition", oException);
						break;
				}
				#endregion

				return emResult;
			}
			catch (Exception oException)
			{
				HandleException("Message.E_SetPrintPosition", oException);
				return EnumResult.Error;
			}
		}

		#endregion
	}
}
