/*
 * Handles a document manager's closing and global-information work. It uploads the files a saved
 * document refers to, saves to the server, runs an external settings program, edits document info
 * with format conversion, closes with save prompts, and builds update-history records. It also
 * picks, loads and saves a global information file. UploadRelatedFiles returns no value, so it
 * reports its outcome through m_eResult_UploadRelatedFiles. m_oGlobalFile, m_oGlobalFileStream and
 * m_dtGlobalWriteTime hold the global file opened in edit mode; the other global loaders and the
 * saver refresh that cache only when their stream's name matches the held stream. Close waits for
 * auto-save and runs under its lock, and ShowInfo ends by calling UpdateEdit so the edited
 * document becomes an auto-save target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.Data;
using MLCommon = TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLDesign.File
{
	/// <summary>
	/// 文件管理器 
	/// </summary>
	public partial class Manager : ManagerBase
	{
		/// <summary>
		/// The outcome goes to m_eResult_UploadRelatedFiles rather than a return value, so callers
		/// read that field after awaiting. Each dictionary entry pairs a key path with a value
		/// path. The value is checked on the local disk and used as the source, and both are passed
		/// to UploadFile.
		/// </summary>
		private async Task UploadRelatedFiles(MLFile oSaveFile, string sSaveTargetDirectory, bool bIsSavingLocalFileToServer)
		{
			// Reset first so that a result left by an earlier call is never read as this call's
			// outcome.
			m_eResult_UploadRelatedFiles = EnumResult.OK;

			#region 判断各种条件
			// When the preconditions fail, the reason becomes the stored result and nothing is
			// uploaded.
			EnumResult eResult = this.CanUploadRelatedFiles(oSaveFile, sSaveTargetDirectory);
			if(eResult != EnumResult.OK)
			{
				m_eResult_UploadRelatedFiles = eResult;
				return;
			}
			#endregion

			#region UUT606
			// A null or empty set of related files counts as success with nothing to upload.
			Dictionary<string, string> oUploadReferFileNames = this.GetUploadRelatedFiles(oSaveFile, sSaveTargetDirectory, true);
			if(oUploadReferFileNames == null || !oUploadReferFileNames.Any())
			{
				m_eResult_UploadRelatedFiles = EnumResult.OK;
				return;
			}

			//收集关联的文件名
			if(OpenState == EnumOpenState.CreateNew)
			{
				//Q_2362:已经打开的旧文件，另存为新文件后提示的确认消息有变更
				StringBuilder oFileNameBuilder = new StringBuilder();
				// Only a newly created document builds this list of bare file names, for the
				// confirmation message.
				foreach(string sReferFileName in oUploadReferFileNames.Keys)
				{
					oFileNameBuilder.AppendLine(Path.GetFileName(sReferFileName));
				}
				// The prompt is skipped only when every entry's key equals its value and that path
				// is a server item. Choosing Cancel stores Cancel and uploads nothing.
				if(!oUploadReferFileNames.All(f => f.Key == f.Value && CommonIO.IsItemInServer(f.Value)))
				{
					if(MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_UploadRelatedFiles",
						oFileNameBuilder),
						MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
					{
						m_eResult_UploadRelatedFiles = EnumResult.Cancel;
						return;
					}
				}
			}

			// The loop runs over a ToList copy because entries are removed inside it; removing
			// from a Dictionary while enumerating it directly throws InvalidOperationException.
			foreach(KeyValuePair<string , string> oPair in oUploadReferFileNames.ToList())
			{
				// Entries whose value file is absent locally are left in the set unchanged. An
				// existing local file is dropped unless a local document is being saved to the
				// server.
				if(System.IO.File.Exists(oPair.Value))
				{
					if(bIsSavingLocalFileToServer)
					{
						// When saving local to server, an entry whose key is a server item is kept
						// without asking.
						if(CommonIO.IsItemInServer(oPair.Key) || (CommonIO.IsItemInServer(oPair.Value) && !System.IO.File.Exists(oPair.Value)))
							continue;

						string sNewFileName = Path.GetFileName(oPair.Value);
						// Yes keeps the entry for upload. No falls through to the removal below,
						// so that file is not overwritten.
						if(MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.Q_ConfirmOverwriteExistingRelatedFiles", sNewFileName), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
							continue;
					}

					oUploadReferFileNames.Remove(oPair.Key);
				}
			}
			#endregion

			// Declared outside the lambda so that the finally block can close a service that
			// opened before a failure partway through the loop.
			FileManagerServiceClient service = null;
			try
			{
				// Task.Run keeps the blocking service calls off the calling thread. Because of
				// ConfigureAwait(false), the code after the await, including the catch and the
				// final assignment, may run on a thread-pool thread.
				await Task.Run(() => {
					service = FileManagerServiceClient.Create();
					service.Open();

					foreach(KeyValuePair<string, string> oReferFile in oUploadReferFileNames)
					{
						string sSrcPath = oReferFile.Value;
						// A source file that exists but is locked is skipped quietly, and the
						// overall result can still be OK.
						if(System.IO.File.Exists(sSrcPath)&& CommonIO.IsFileLocked(new FileInfo(sSrcPath)))
							continue;

						// If the source's directory is missing locally, it is created and
						// populated. The new folder is then synced with EnumSyncType.Upload before
						// the file goes up.
						string sTargetDir = Path.GetDirectoryName(sSrcPath);
						bool bIsNewFolder = false;
						if(!Directory.Exists(sTargetDir))
						{
							Directory.CreateDirectory(sTargetDir);
							bIsNewFolder = true;
							CommonIO.PopulateEmptyFolder(sTargetDir);
						}

						if(bIsNewFolder)
							service.Sync(sTargetDir, EnumSyncType.Upload);

						service.UploadFile(oReferFile.Key, oReferFile.Value);
					}
				}).ConfigureAwait(false);
			}
			catch(Exception ex)
			{
				// A fault that carries ExceptionDetail is turned back into an exception of the
				// type named in the detail, using its parameterless constructor. If the type name
				// does not resolve, Type.GetType returns null and the constructor call throws; the
				// empty catch swallows that and the original fault is reported. A rebuilt
				// exception has only its default message.
				FaultException<ExceptionDetail> fex = ex as FaultException<ExceptionDetail>;
				if(fex != null)
				{
					Exception exNew = null;
					try
					{
						exNew = Activator.CreateInstance(Type.GetType(fex.Detail.Type)) as Exception;
					}
					catch(Exception)
					{
					}
					HandleException(exNew ?? ex, true);
				}
				else
					HandleException(ex, true);

				// Files uploaded before the failure stay uploaded; only the stored result shows
				// the error.
				m_eResult_UploadRelatedFiles = EnumResult.Error;
				return;
			}
			finally
			{
				if(service != null)
					service.Close();
			}

			m_eResult_UploadRelatedFiles = EnumResult.OK;
		}

		#region Sas
		/// <summary>
		/// 保存到服务器
		/// </summary>
		/// <returns>实行结果</returns>
		public EnumResult SaveToSas( )
		{
			// Delegates to SaveFileToServer with both flags false. Any exception is reported and
			// mapped to Error.
			try
			{
				return SaveFileToServer(false,false);
			}
			catch(Exception ex)
			{
				HandleException(ex, true);
				return EnumResult.Error;
			}
		}
		/// <summary>
		/// 显示Sas设置画面
		/// </summary>
		/// <returns>实行结果</returns>
		public EnumResult OpenSasSettings( )
		{
			try
			{
				// Starts MLMaintenance.exe with the /ss argument from the folder of the running
				// assembly, and blocks the calling thread until that program exits.
				Process p = new Process( );
				// EscapedCodeBase is a URI, so it goes through Uri.LocalPath to unescape
				// characters such as spaces before the directory is taken.
				string pathDirectory = Path.GetDirectoryName((new Uri(Assembly.GetExecutingAssembly( ).EscapedCodeBase)).LocalPath);
				p.StartInfo.FileName = Path.Combine(pathDirectory, "MLMaintenance.exe");
				p.StartInfo.Arguments = "/ss";
				p.Start( );
				p.WaitForExit( );

				return EnumResult.OK;
			}
			catch(Exception ex)
			{
				HandleException(ex, false);
				return EnumResult.Error;
			}
			finally
			{
				string sError;
				// Runs whether or not the launch succeeded, so settings changed in the external
				// program are reloaded. The error text it returns is discarded.
				MLDesign.Manager.App.InitMaintenanceSettings(out sError);
			}
		}
		#endregion

		/// <summary>
		/// 显示选中文档的信息
		/// </summary>
		/// <returns>实行结果</returns>
		public EnumResult ShowInfo( )
		{
			try
			{
				string sError;

				// With no document loaded, the method warns and returns Cancel without showing the
				// dialog.
				MLFile oMLFile = MLFile;
				if(oMLFile == null)
				{
					MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotOpened"), MessageBoxButton.OK);
					return EnumResult.Cancel;
				}

				FileInfoDisplayItem oFileInfoDisplayItem = GetFileInfoDisplayItem(OpenState, FilePath, oMLFile);
				bool bModelConfirmFile = false;
				if((FileType == EnumFileType.Layout) || (FileType == EnumFileType.Layout) || (FileType == EnumFileType.Global)
					|| (FileType == EnumFileType.Layout) || (FileType == EnumFileType.Layout))
				{
					if(!MLDesign.Manager.App.IsCompactEdition) { bModelConfirmFile = true;}
				}
				MLCommon.File.UI.Info oInfo = new MLCommon.File.UI.Info( )
				{
					DataContext = oFileInfoDisplayItem,
					IsPathSetting = bModelConfirmFile,
					ApplicationType = MLDesign.Manager.App.ApplicationType
				};

				// The dialog edits oFileInfoDisplayItem. Everything below runs only when it
				// returns OK; any other result leaves the document as it was.
				EnumResult eResult = oInfo.ShowDialog(out sError);

				if(eResult == EnumResult.OK)
				{
					// Takes the layout undo snapshot from a clone of the settings before any
					// conversion changes them. It is registered at the end only if a format or
					// version change happened.
					Design.Manager.DesignUndoBufferInfo oDesignUndoBufferLayoutSetting = null;
					if((MLDesign.Manager.Design != null) && (MLDesign.Manager.Design.Settings != null))
					{
						oDesignUndoBufferLayoutSetting = MLDesign.Manager.Design.UndoBufferLayoutSettings(MLDesign.Manager.Design.Settings.Clone( ));
						oDesignUndoBufferLayoutSetting.PrinterChanged = true;
					}

					// 现在只支持属性编辑。
					MLV5.Common.UndoRedo.Data.BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(TypeName, GetString("UndoOperation.UpdateFileInfo"));
					oBufferItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oMLFile.FileInfoSettings));

					bool bProcessFileFormatChange = false;

					// The counts are taken before conversion, so the comparisons after it can
					// detect 2D-code or RFID objects that the conversion added or removed.
					int nTwoDimensionCodeObjectCountBasic = GetTwoDimensionCodeObjectCount(oMLFile.DesignSettings);
					int nRFIDObjectCountBasic = Common.Design.Library.GetRFIDObjectCount(oMLFile.DesignSettings);

					//ファイルフォーマット変更
					if(oMLFile.FileInfoSettings.FileFormat != oFileInfoDisplayItem.FileInfoSettings.FileFormat)
					{
						List<string> printerConvertLog;
						// oMLFile is passed by ref, so later steps use whatever file object the
						// conversion leaves in the variable.
						Common.File.Library.ChangeFileVersion(oFileInfoDisplayItem.FileInfoSettings.FileFormat, (int) oFileInfoDisplayItem.FileInfoSettings.OutputFileVersion, false
							, null, ref oMLFile, out printerConvertLog);

						// Converting to the MLV5 format drops printer-link variables and
						// switches tables and button operations to their compatible forms.
						if(oFileInfoDisplayItem.FileInfoSettings.FileFormat == MLCommon.App.EnumMLFileFormat.MLV5)
						{
							// Printer-link variables are first gathered into a separate list, then
							// handed over in one call after the loop ends.
							if(oMLFile.Variables != null && oMLFile.Variables.Count > 0)
							{
								//修改旧版本文件中的变量状态
								List<MLCommon.Variable.Data.VariableItem> oRemoveVariables = new List<MLCommon.Variable.Data.VariableItem>();
								foreach(MLCommon.Variable.Data.VariableItem oVariableItem in oMLFile.Variables)
								{
									//只处理PrinterLink的变量对象
									if(oVariableItem.Type == MLCommon.Variable.EnumVariableType.PrinterLink)
									{
										oRemoveVariables.Add(oVariableItem);
									}
								}
								// The collected variables are removed here, in a single call after
								// the loop.
								MLDesign.Manager.Variable.RemoveVariableVersionCompatible(oRemoveVariables);
							}

							//ML表
							MLDesign.Manager.Table.ChangeTableTypeToMLTableCompatible();
							//按键操作
							MLDesign.Manager.Input.ChangeButtonOperationToOpen();
							if(MLDesign.Manager.Design != null && MLDesign.Manager.Design.DesignFrontView != null && MLDesign.Manager.Design.DesignFrontView.cnvDesign != null)
							{
								MLDesign.Manager.Design.DesignFrontView.cnvDesign.HideRelativePositionGeometryAdorner();
							}
						}

						bProcessFileFormatChange = true;
					}

					//打印機器語言バージョン変更
					if(oMLFile.FileInfoSettings.OutputFileVersion != oFileInfoDisplayItem.FileInfoSettings.OutputFileVersion)
					{
						List<string> printerConvertLog;
						Common.File.Library.ChangeFileVersion(oFileInfoDisplayItem.FileInfoSettings.FileFormat, (int) oFileInfoDisplayItem.FileInfoSettings.OutputFileVersion, false
							, null, ref oMLFile, out printerConvertLog);

						//ML表
						MLDesign.Manager.Table.ChangeTableTypeToMLTableCompatible();
						//按键操作
						MLDesign.Manager.Input.ChangeButtonOperationToOpen();

						// MLV6 files below output version 8 also lose the relative-position
						// adorner, as MLV5 files do.
						if((oFileInfoDisplayItem.FileInfoSettings.FileFormat == MLCommon.App.EnumMLFileFormat.MLV6) &&
							((int) oFileInfoDisplayItem.FileInfoSettings.OutputFileVersion < 8))
						{
							if(MLDesign.Manager.Design != null && MLDesign.Manager.Design.DesignFrontView != null && MLDesign.Manager.Design.DesignFrontView.cnvDesign != null)
							{
								MLDesign.Manager.Design.DesignFrontView.cnvDesign.HideRelativePositionGeometryAdorner();
							}
						}

						// Either branch sets the flag that triggers the view notification, the
						// data-panel refresh and registration of the layout undo snapshot.
						bProcessFileFormatChange = true;
					}

					//ファイル情報設定を置き換え
					oMLFile.FileInfoSettings = oFileInfoDisplayItem.FileInfoSettings;
					if(bProcessFileFormatChange)
					{
						MLDesign.Manager.Design.DesignFrontView.ViewModel.NotifySettingsChanged();
					}

					//Gapラベルセンサー機能 かつ 変更したファイル情報データにGapラベルセンサーが使用あり
					//またはファイル変換処理が行われた
					if(((MLDesign.Manager.Design.Printer != null) &&
						(MLDesign.Manager.Design.Printer.PrinterInfo.Sensor.GapLabel2 | MLDesign.Manager.Design.Printer.PrinterInfo.Sensor.GapLabel3 | MLDesign.Manager.Design.Printer.PrinterInfo.Sensor.GapLabel4)
						) || bProcessFileFormatChange)
					{
						MLDesign.Manager.Design.ShowDataPanel( );
					}

					//変数インスペクタ
					if((MLDesign.Manager.Variable != null) && (MLDesign.Manager.Variable.InfoView != null))
					{
						MLDesign.Manager.Variable.InfoView.Refresh( );
					}

					int nTwoDimensionCodeObjectCount = GetTwoDimensionCodeObjectCount(oMLFile.DesignSettings);
					// The panel is redrawn with the current selection only when the 2D-code count
					// changed and the panel shows rMQR.
					if((nTwoDimensionCodeObjectCountBasic != nTwoDimensionCodeObjectCount) && MLDesign.Manager.Design.IsTwoDimensionCodePanelrMQR())
					{
						MLDesign.Manager.Design.ShowDataPanel(MLDesign.Manager.Design.SelectedObjects, false, false, null, false);
					}

					int nRFIDObjectCount = Common.Design.Library.GetRFIDObjectCount(oMLFile.DesignSettings);
					// A changed RFID count can refresh the RFID panel. It also resets a nonzero
					// sheet type ID to 0 and shows the data panel again.
					if(nRFIDObjectCountBasic != nRFIDObjectCount)
					{
						if(MLDesign.Manager.Design.IsRFIDPanelICODE_SLIX2() || MLDesign.Manager.Design.IsRFIDPanelInputFormatBinary())
						{
							MLDesign.Manager.Design.ShowDataPanel(MLDesign.Manager.Design.SelectedObjects, false, false, null, false);
						}

						// シート情報のリセットを行う。
						if(MLDesign.Manager.Design.Settings.SheetSettings.SheetTypeID != 0)
						{
							MLDesign.Manager.Design.Settings.SheetSettings.SheetTypeID = 0;
							MLDesign.Manager.Design.ShowDataPanel();
						}
					}

					//印刷機変換ログ
					List<string> oPrinterConvertLog = Common.File.Library.PrinterConvertLog;
					Common.File.Library.PrinterConvertLog = null;
					if(oPrinterConvertLog != null && oPrinterConvertLog.Count > 0)
					{
						TELRIVIA.MLV5.MLDesign.Design.UI.Dialog.ConversionLog dlg = new Design.UI.Dialog.ConversionLog(oPrinterConvertLog);
						// Show, not ShowDialog, so the log window does not block the rest of this
						// method.
						dlg.Show();
					}

					//RFIDシンボル
					if(nRFIDObjectCount > 0)
					{
						MLDesign.Manager.Design.DesignFrontView.ViewModel.RefreshShapes(MLCommon.Design.EnumObjectType.Rfid);
					}

					// Marks the document edited, which also makes it an auto-save target.
					UpdateEdit( );

					MLDesign.Manager.Window.UpdateStatusBarDisplay( );

					//Undo/Redoバッファ情報
					if(bProcessFileFormatChange && (oDesignUndoBufferLayoutSetting != null))
					{
						// The layout snapshot is registered before the file-info undo item, so the
						// two go into the undo buffer in that order.
						oDesignUndoBufferLayoutSetting.Regist( );
					}

					//文書情報
					MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
				}

				return eResult;
			}
			catch(Exception ex)
			{
				HandleException(ex, true);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 关闭对象文件
		/// </summary>
		/// <returns>实行结果</returns>
		public EnumResult Close( )
		{
			try
			{
				// Any other code that locks the same object waits until Close returns, including
				// while the save prompts are shown.
				lock (m_oAutoSave.LockObject) 
				{
					m_oAutoSave.Wait();

					//バックアップ処理の完了を待つ。
					if(!IsOpened)
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotOpened"), MessageBoxButton.OK);
						return EnumResult.Cancel;
					}
					// The prompt text depends on location. A file saved on the server uses the
					// design-folder or public-folder message when it lies in one of those;
					// otherwise the generic edit-save message is used.
					if(IsEditing)
					{
						//編集中の場合は保存するか確認する。
						string sMessageKey = "MessageBoxText.Q_EditSave";
						if(base.IsSavedOnServer)
						{
							if(CommonIO.IsItemInDesignFolder(FilePath))
							{
								sMessageKey = "MessageBoxText.Q_EditSaveDesignFile";
							}
							else if(CommonIO.IsItemInPublicFolder(FilePath))
							{
								sMessageKey = "MessageBoxText.Q_EditSavePublicFile";
							}
						}
						MessageBoxResult eResult = MessageBoxBase.ShowWarnningLevelMessage(GetString(sMessageKey), MessageBoxButton.YesNoCancel);
						// Yes saves before closing, and a failed save stops the close and returns
						// the save's result. No closes without saving, and Cancel returns Cancel
						// with the document still open.
						if(eResult == MessageBoxResult.Yes)
						{
							//保存済みのファイルは上書き保存する。
							if((m_eOpenState == EnumOpenState.OpenedEditOK) || MLDesign.Manager.App.IsTrialEdition)
							{
								EnumResult eSaveResult = EnumResult.Error;
								// The trial edition always uses the normal Save, even for a file
								// on the server.
								if(IsSavedOnServer && !MLDesign.Manager.App.IsTrialEdition)
								{
									//サーバー使用時はファイルを上書き保存
									eSaveResult = OverwriteServerFile(false);
								}
								else
								{
									//通常モードで保存
									eSaveResult = Save(false,false);
								}
								if(eSaveResult != EnumResult.OK) { return eSaveResult;}
							}
							//名前を付けて保存画面表示
							else if(m_eOpenState == EnumOpenState.CreateNew)
							{
								EnumResult eSaveAsNewResult = SaveAsNew( );
								if(eSaveAsNewResult != EnumResult.OK) { return eSaveAsNewResult;}
							}
						}
						else if(eResult == System.Windows.MessageBoxResult.Cancel)
						{
							return EnumResult.Cancel;
						}
					}

					// Captured before SetMyField clears the manager's file, so NotifyClosed still
					// receives the document that was closed.
					MLFile oClosedMLFile = MLFile;

					// The server location and path are remembered before the fields are cleared.
					if(base.IsSavedOnServer)
					{
						base.IsSavedOnServerBeforeClose = base.IsSavedOnServer;
						base.FilePathBeforeClose = FilePath;
					}
					//ファイル関連を全部クリアする
					SetMyField(EnumOpenState.Closed, string.Empty, EnumFileType.Unknown, null, false, null, null, null);
					//開く方式をクリアする
					this.IsOpenedAsCreateNew = false;
					//一時的上級モード機能解除
					string sErrorMessage;
					// Failing to leave temporary advanced mode only shows a warning, and the close
					// continues.
					if((MLDesign.Manager.App.IsTemporaryAdvanceMode) && !MLDesign.Manager.App.ChangeTemporaryAdvanceMode(false, out sErrorMessage))
					{
						MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ChangeBasicMode", sErrorMessage), MessageBoxButton.OK);
					}

					MLDesign.Manager.App.ChangeDeviceType();

					LoadReferFiles( );

					//編集バッファをクリア
					MLDesign.Manager.Edit.ClearBuffer( );

					// 自動保存を停止
					m_oAutoSave.Stop( );

					//バージョンダウンで保存してマーク削除
					if(IsOpenedAsOldVersion)
					{
						// The default layout is reset and saved only when the app, its option data
						// and the default layout all exist. The old-version flag is cleared either
						// way.
						if((MLDesign.Manager.App != null) && (MLDesign.Manager.App.OptionData != null) && (MLDesign.Manager.App.OptionData.DefaultLayout != null))
						{
							MLDesign.Manager.App.OptionData.DefaultLayout.FileFormat = MLCommon.App.EnumMLFileFormat.MLV6;
							// Closing a document opened as an old version restores the default
							// layout to MLV6 at the current application version.
							MLDesign.Manager.App.OptionData.DefaultLayout.FileVersion = (MLCommon.App.EnumMLFileVersion) MLFile.ApplicationFileVersionMLV6;
							MLDesign.Manager.App.SaveOptionData();
						}
						IsOpenedAsOldVersion = false;
					}

					//閉じるイベントを起こす
					NotifyClosed(oClosedMLFile);

					return EnumResult.OK;
				}
			}
			catch(Exception ex)
			{
				HandleException(ex, true);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 編集フラグを true に設定し、自動保存の対象にする。
		/// </summary>
		/// <returns></returns>
		public bool UpdateEdit( )
		{
			// Returns false and changes nothing when no document is open; otherwise it sets the
			// edit flag and turns on auto-save.
			if(!IsOpened) { return false;}

			IsEditing = true;
			m_oAutoSave.Editable = true;
			return true;
		}

		public override UpdateHistoryItem CreateUpdateHistoryItem(FileInfoSettings oFileInfoSettings, bool bIsAutoSave)
		{
			// Stamps the entry with the local time and this machine's name and OS details. The
			// user name comes from the settings, or from the Windows logon name when that is null
			// or empty.
			UpdateHistoryItem oItem = new UpdateHistoryItem();
			oItem.UpdateTime = DateTime.Now;
			oItem.Title = oFileInfoSettings.Title;
			oItem.Comment = oFileInfoSettings.Comment;
			oItem.UserName = string.IsNullOrEmpty(oFileInfoSettings.UserName) ? Environment.UserName : oFileInfoSettings.UserName;
			oItem.ComputerName = Environment.MachineName;
			oItem.OS = MLCommon.File.Library.GetOSString();
			oItem.OSVersion = Environment.OSVersion.VersionString;
			oItem.IsAutoSave = bIsAutoSave;

			oItem.ApplicationName = MLV5.MLDesign.Manager.App.Name;
			oItem.ApplicationEdition = MLDesign.Manager.App.InstallEdition.ToString();
			oItem.ApplicationVersion = MLDesign.Manager.App.ApplicationVersion;
			// The operation mode is Basic when IsBasic is true and Advance otherwise.
			oItem.OperationMode = IsBasic ? MLCommon.App.EnumOperationMode.Basic : MLCommon.App.EnumOperationMode.Advance;
			oItem.IsTrial = MLV5.MLDesign.Manager.App.IsTrialEdition ? true : false;
			oItem.IsCompact = MLV5.MLDesign.Manager.App.IsCompactEdition;

			return oItem;
		}

		#region 全局文件处理
		/// <summary>
		/// 指定された全局信息文件情报的内容
		/// </summary>
		/// <param name="oOwner">对话框的所有者</param>
		/// <param name="sFileName">文件名</param>
		/// <param name="sError">失败时的错误消息。</param>
		/// <returns>实行结果</returns>
		public EnumResult SelectGlobalInfoFileName(System.Windows.DependencyObject oOwner, ref string sFileName, out string sError)
		{
			// Where the file is picked depends on the configured reference location. The ref
			// sFileName changes only on success, and any other location returns OK with the name
			// untouched.
			sError = string.Empty;

			try
			{
				MLCommon.App.EnumFileReferenceLocation eFileReferenceLocation;
				GetFileReferenceLocation(out eFileReferenceLocation);

				switch(eFileReferenceLocation)
				{
					case MLCommon.App.EnumFileReferenceLocation.Local:
					{
						CustomOpenFileDialog oDialog = CustomOpenFileDialog.Create(EnumFileDialogType.SelectGlobal);
						string sTargetPath = sFileName;
						string sInitialDirectory = string.Empty;

						// With no current name, the dialog starts in the document's folder only
						// when an open, previously saved document uses relative paths. With a
						// name, that name is resolved through GetLoadSaveFilePath and preselected.
						if(string.IsNullOrEmpty(sFileName))
						{
							MLFile oMLFile = MLFile;
							if(oMLFile != null && OpenState != EnumOpenState.CreateNew && (oMLFile.FileInfoSettings.PathType == EnumPathType.Relative))
							{
								sInitialDirectory = Path.GetDirectoryName(FilePath);
							}
						}
						else
						{
							sTargetPath = GetLoadSaveFilePath(sFileName);
						}

						oDialog.Title = GetString("FileDialogTitle.SelectGlobal");
						if(!string.IsNullOrEmpty(sInitialDirectory))
						{
							oDialog.InitialDirectory = sInitialDirectory;
						}
						oDialog.FileName = sTargetPath;
						oDialog.Filter = MLCommon.File.Library.GetFilter(EnumFileType.Global);
						oDialog.IsMultiSelect = false;

						// Window.GetWindow finds the window hosting oOwner, so the dialog is owned
						// by that window.
						EnumResult eResult = oDialog.ShowDialog(System.Windows.Window.GetWindow(oOwner));
						if(eResult == EnumResult.OK)
						{
							sFileName = oDialog.FileName;
						}
						return eResult;
					}

					//サーバーから読み込み
					case MLCommon.App.EnumFileReferenceLocation.Server:
						// The server picker returns the chosen name in Item2. A null, empty or
						// whitespace name is treated as Cancel.
						var oReturnValue = OpenFromServer(EnumFileType.Global, false, false);
						sFileName = oReturnValue.Item2;
						return string.IsNullOrWhiteSpace(oReturnValue.Item2) ? EnumResult.Cancel : EnumResult.OK;

					default:
						return EnumResult.OK;
				}
			}
			catch(Exception ex)
			{
				HandleException(ex, false);
				sError = ex.Message;
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// Global info file を作成し, sender に返す   
		/// </summary>
		/// <param name="oGlobalInformationFile">作成した Global info file。</param>
		/// <param name="sError">失败时的错误消息。</param>
		public EnumResult CreateGlobalInformationFile(out MLFile oGlobalInformationFile, out string sError)
		{
			// The out file stays null if construction throws, and the error text is returned as
			// well.
			oGlobalInformationFile = null;
			sError = string.Empty;

			try
			{
				oGlobalInformationFile = new MLFile(EnumFileType.Global);
				return EnumResult.OK;
			}
			catch(Exception ex)
			{
				sError = ex.Message;
				HandleException(ex, false);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 在自己身上加载全局信息文件
		/// </summary>
		/// <param name="sError">失败时的错误消息。</param>
		/// <returns>实行结果</returns>
		/// <remarks>
		/// MLFile.DesignSettings.GlobalInformationFile プロポーションを与える。
		/// </remarks>
		public EnumResult LoadGlobalInformationFile(out string sError)
		{
			// Opens the global file named in the current document's design settings in edit mode,
			// then keeps the file and its stream as the manager's held global file.
			sError = string.Empty;
			FileStream oFileStream = null;
			MLFile oGlobalFile = null;

			try
			{
				if(!IsOpened)
				{
					sError = GetString("MessageBoxText.W_LoadGlobalNotOpend");
					return EnumResult.Error;
				}

				//レイアウト・ラベルファイルのみ
				if(FileType != EnumFileType.Layout && FileType != EnumFileType.Layout)
				{
					sError = GetString("MessageBoxText.W_LoadGlobalFileType");
					return EnumResult.Error;
				}

				string sTargetPath = GetLoadSaveFilePath(MLFile.DesignSettings.GlobalInformationFile);
				string sTypeGetFileError;
				// On failure the held file, stream and write time are left as they were.
				EnumResult eResult = LoadGlobalInformationFile(sTargetPath, EnumOpenMode.Edit, out oFileStream, out oGlobalFile, out sTypeGetFileError);
				if(eResult != EnumResult.OK)
				{
					sError = sTypeGetFileError;
					return EnumResult.Error;
				}

				if(m_oGlobalFile == null)
				{
					m_oGlobalFile = oGlobalFile;
				}
				else if(!m_oGlobalFile.Equals(oGlobalFile))
				{
					m_oGlobalFile = oGlobalFile;
				}

				// When a different stream is already held, it is closed before being replaced, so
				// the manager keeps one edit-mode stream.
				if(m_oGlobalFileStream == null)
				{
					m_oGlobalFileStream = oFileStream;
				}
				else if(!m_oGlobalFileStream.Equals(oFileStream))
				{
					if(m_oGlobalFileStream != null)
					{
						MLCommon.File.Library.CloseMLFile(m_oGlobalFileStream);
					}
					m_oGlobalFileStream = oFileStream;
				}

				// The write time is recorded alongside the held file.
				m_dtGlobalWriteTime = MLCommon.File.Library.TryGetLastWriteTime(sTargetPath);

				return eResult;
			}
			catch(Exception ex)
			{
				HandleException(ex, false);
				sError = ex.Message;
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 对全局信息文件进行文件加载
		/// </summary>
		/// <param name="oFileStream">全局信息文件文件流对象用于存储输出；如果失败则为null。</param>
		/// <param name="oGlobalFile">全局信息文件文件数据对象用于存储输出；如果失败则返回 null。</param>
		/// <param name="sError">失败时的错误消息。</param>
		/// <returns>实行结果</returns>
		/// <remarks>
		/// MLFile.DesignSettings.GlobalInformationFile プロポーションを与える。
		/// </remarks>
		public EnumResult LoadGlobalInformationFile(out FileStream oFileStream, out MLFile oGlobalFile, out string sError)
		{
			// Opens the current document's global file in refer mode and hands the stream to the
			// caller. The held stream is neither replaced nor closed.
			oFileStream = null;
			oGlobalFile = null;

			try
			{
				if(!IsOpened)
				{
					sError = GetString("MessageBoxText.W_LoadGlobalNotOpend");
					return EnumResult.Error;
				}

				//レイアウト・ラベルファイルのみ
				if(FileType != EnumFileType.Layout && FileType != EnumFileType.Layout)
				{
					sError = GetString("MessageBoxText.W_LoadGlobalFileType");
					return EnumResult.Error;
				}

				string sTargetPath = GetLoadSaveFilePath(MLFile.DesignSettings.GlobalInformationFile);
				EnumResult eResult = LoadGlobalInformationFile(sTargetPath, EnumOpenMode.Refer, out oFileStream, out oGlobalFile, out sError);
				if(eResult != EnumResult.OK)
				{
					// The loader's message is wrapped in a formatted message before it is
					// returned.
					sError = string.Format(GetString("MessageBoxText.W_SaveGlobalFile"), sError);
					return EnumResult.Error;
				}

				// The cache is refreshed only when this stream names the same file as the held
				// edit stream, so loading another file leaves the held data alone.
				if((m_oGlobalFileStream != null) && (oFileStream.Name == m_oGlobalFileStream.Name))
				{
					m_oGlobalFile = oGlobalFile;
					m_dtGlobalWriteTime = MLCommon.File.Library.TryGetLastWriteTime(sTargetPath);
				}

				return eResult;
			}
			catch(Exception ex)
			{
				sError = ex.Message;
				HandleException(ex, false);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 指定された全局信息文件情报の内容
		/// </summary>
		/// <param name="sFilePath">全局信息文件</param>
		/// <param name="oFileStream">全局信息文件文件流对象用于存储输出；如果失败则为null。</param>
		/// <param name="oGlobalFile">全局信息文件文件数据对象用于存储输出；如果失败则返回 null。</param>
		/// <param name="sError">失败时的错误消息。</param>
		/// <returns>实行结果</returns>
		public EnumResult LoadGlobalInformationFile(string sFilePath, out FileStream oFileStream, out MLFile oGlobalFile, out string sError)
		{
			// Unlike the other overloads, this one needs no open document; the caller's path is
			// resolved through GetLoadSaveFilePath.
			oFileStream = null;
			oGlobalFile = null;
			sError = string.Empty;

			try
			{
				string sLoadSaveFilePath = GetLoadSaveFilePath(sFilePath);
				EnumResult eResult = LoadGlobalInformationFile(sLoadSaveFilePath, EnumOpenMode.Refer, out oFileStream, out oGlobalFile, out sError);
				if(eResult != EnumResult.OK)
				{
					sError = string.Format(GetString("MessageBoxText.W_LoadGlobalFile"), sError);
					return EnumResult.Error;
				}

				// On a type mismatch the out values keep what the loader returned, so the caller
				// still receives the opened stream along with the error.
				if(oGlobalFile.FileType != EnumFileType.Global)
				{
					sError = GetString("MessageBoxText.W_GlobalMismatch");
					return EnumResult.Error;
				}

				if((m_oGlobalFileStream != null) && (oFileStream.Name == m_oGlobalFileStream.Name))
				{
					m_oGlobalFile = oGlobalFile;
					m_dtGlobalWriteTime = MLCommon.File.Library.TryGetLastWriteTime(sLoadSaveFilePath);
				}

				return eResult;
			}
			catch(Exception ex)
			{
				sError = ex.Message;
				HandleException(ex, false);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 指定された全局信息文件情报的保存
		/// </summary>
		/// <param name="oFileStream">全局信息文件文件流对象。</param>
		/// <param name="oGlobalFile">全局信息文件文件数据对象。</param>
		/// <param name="sError">失败时的错误消息。</param>
		/// <returns>实行结果</returns>
		public EnumResult SaveGlobalInformationFile(FileStream oFileStream, MLFile oGlobalFile, out string sError)
		{
			// Requires an open document and a file of the Global type. Path settings are updated
			// from the stream's directory before the file is written to the caller's stream.
			sError = string.Empty;

			try
			{
				if(!IsOpened)
				{
					sError = GetString("MessageBoxText.W_SaveGlobalNotOpend");
					return EnumResult.Error;
				}

				//グローバルファイルのみ
				if(oGlobalFile.FileType != EnumFileType.Global)
				{
					sError = GetString("MessageBoxText.W_GlobalMismatch");
					return EnumResult.Error;
				}

				oGlobalFile.UpdatePathSetting(Folder, Path.GetDirectoryName(oFileStream.Name));

				var eSaveResult = MLCommon.File.Library.SaveMLFile(oFileStream, oGlobalFile, out sError);
				if(eSaveResult != EnumSaveResult.OK)
				{
					sError = string.Format(GetString("MessageBoxText.W_SaveGlobalFile"), sError);
					return EnumResult.Error;
				}

				// After saving through the held stream, the cached file and write time follow the
				// saved data.
				if((m_oGlobalFileStream != null) && (oFileStream.Name == m_oGlobalFileStream.Name))
				{
					m_oGlobalFile = oGlobalFile;
					m_dtGlobalWriteTime = MLCommon.File.Library.TryGetLastWriteTime(oFileStream.Name);
				}

				string sFileName = oFileStream.Name;
				if(CommonIO.IsItemInServer(sFileName))
				{
					//サーバー上のファイルはファイルパスだけで特定できるので、UploadToServerで一緒には出来んかった
					CommonIO.MarkFileForUpload(sFileName);
					// The upload sync runs on a task that is not awaited. The method returns OK
					// before the sync finishes, and a sync failure is not reported here.
					Task.Run(() => { SasIO.SyncItem(sFileName, EnumSyncType.Upload); });
				}

				return EnumResult.OK;
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
				return EnumResult.Error;
			}
		}
		#endregion
	}
}
