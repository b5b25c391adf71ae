/*
 * Shows the print jobs of one cloud printer in a grid and keeps that list current by polling.
 * ThemedWindow_Loaded creates three DispatcherTimers and calls RefreshJobs. RefreshJobs sends a
 * job request through SasClpManager and starts a one-second poll, TimerProc_GridRefresh. When the
 * request finishes, that poll merges the jobs, updates the status bar and starts a one-minute
 * timer that calls RefreshJobs again. CancelJobs marks the chosen jobs as canceling and sends
 * cancel requests on a worker task. FinishJobCancel waits each second until that task clears
 * _jobsCanceling, then refreshes with a temporary thread ID. The grid is bound to _jobs, so every
 * update changes that list in place.
 */
namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Jobs.UI
{
	using App = TELRIVIA.MLV5.MLCloudPrintSpooler.App;
	using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;
	using DevExpress.Xpf.Core;
	using DevExpress.Xpf.Grid;
	using TELRIVIA.MLV5.Common.App;
	using TELRIVIA.MLV5.Common.App.Data;
	using TELRIVIA.MLV5.Common.CloudPrinter;
	using TELRIVIA.MLV5.Common.Transfer.Sas;
	using TELRIVIA.MLV5.Controls;
	using TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.UI;


	/// <summary>
	/// プリントジョブダイアログ
	/// </summary>
	public partial class JobsWindow : ThemedWindow
	{
		#region Const

		private class Const
		{
			//-----------------------------------------
			// 操作リソースキー
			//-----------------------------------------
			public struct ResourceKeys
			{
				//-----------------------------------------
				// 画面内文字列
				//-----------------------------------------
				public struct StatusText
				{
					// SASへのアクセスを開始しています
					public const string SasStart = "StatusBar.SasStart";
					// プリンタの詳細を取得しています。
					public const string GetttingPrinterDetail = "StatusBar.GetttingPrinterDetail";
					// 完了
					public const string Completed = "StatusBar.Completed";
					// ジョブ{0}個 
					public const string JobNum = "StatusBar.JobNum";
					// 通信に失敗しました。ネットワーク接続を確認してください。
					public const string UnconnectedNetwork = "StatusBar.UnconnectedNetwork";
					// 通信に失敗しました。(Code:{0})
					public const string UnconnectedServer = "StatusBar.UnconnectedServer";
					// 通信に失敗しました。(Code:{0})
					public const string Unauthenticated = "StatusBar.Unauthenticated";
				}
			}
		}

		#endregion


		#region Valiable

		// ビューモデル
		JobsWindowModel _viewModel;

		// 対象のプリンタ
		SasClpDataPrinter _printer = null;

		// プリンタインスタンス（バインド用）
		public SasClpDataPrinter Printer
		{
			get { return _printer; }
			set
			{
				// The list is cleared and refilled rather than replaced, which keeps the same
				// instance that gridCtrl.ItemsSource is bound to in ThemedWindow_Loaded. A null
				// printer, or one with no jobs, leaves the grid empty.
				_jobs.Clear();
				if (null != value && 0 < value.Jobs.Count)
				{
					_jobs.AddRange(value.Jobs);
				}
				this._printer = value;
			}
		}

		// ジョブ情報（表示用）
		List<SasCplDataPrinterJob> _jobs = new List<SasCplDataPrinterJob>();

		// SAS通信用スレッドID
		private string _ThreadId = Manager.App.GetSasThreadIDPrefix() + Common.App.ManagerBase.GetSasThreadIdRandomCharacter(18);

		// SAS通信用スレッドIDプロパティ
		public string ThreadId
		{
			get { return this._ThreadId; }
			set { this._ThreadId = value; }
		}

		// グリッド更新用タイマー
		DispatcherTimer _timerGridRefresh = null;

		// 定期更新用タイマー
		DispatcherTimer _timerPeriodicUpdate = null;

		/// <summary>
		/// Cleared by TimerProc_PeriodicUpdate when it starts a refresh, and set again only when
		/// TimerProc_GridRefresh sees that request finish, so periodic refreshes never overlap.
		/// </summary>
		bool _canPeriodicUpdate = true;

		// ジョブキャンセル用タイマー
		DispatcherTimer _timerJobCancel = null;

		// ジョブキャンセル処理中か
		bool _jobsCanceling = false;

		#endregion


		#region Properties

		public bool IsCanPeriodicUpdate
		{
			// True only when no grid poll is running (the timer is not created yet or is stopped)
			// and no periodic refresh is pending.
			get { return ((_timerGridRefresh == null || !_timerGridRefresh.IsEnabled) && _canPeriodicUpdate); }
		}

		public bool IsJobCancel
		{
			get { return this._jobsCanceling; }
		}

		#endregion


		#region Constructer

		/// <summary>
		/// プリントジョブダイアログの初期化
		/// </summary>
		public JobsWindow()
		{
			InitializeComponent();

			this._viewModel = new JobsWindowModel(this);
			base.DataContext = this._viewModel;
			// The view model raises this when the SAS API state changes, so command buttons here
			// and in the main window re-evaluate CanExecute.
			this._viewModel.SASAPIStatusChanged += new JobsWindowModel.SASAPIStatusChangedEventHandler(this.SASAPI_StatusChanged);
		}

		#endregion


		#region Methods

		/// <summary>
		/// 最新ジョブ情報の取得
		/// </summary>
		/// <param name="bTempThreadId">一時的なスレッドIDを使用</param>
		public void RefreshJobs(bool bTempThreadId = false)
		{
			// Requires the timers made in ThemedWindow_Loaded. Calling it earlier hits the null
			// _timerPeriodicUpdate. The periodic timer is stopped while a request runs and
			// restarted by TimerProc_GridRefresh once the data arrives.
			this.SASAPI_StatusChanged();
			this.StatusBarRefresh_Resource(Const.ResourceKeys.StatusText.SasStart, true, false);

			//定期更新を停止させる
			this._timerPeriodicUpdate.Stop();

			SasClpManager sasMgr = SasClpManager.GetInstance;
			if (bTempThreadId)
			{
				//一時的なスレッドIDで通信を行う
				sasMgr.GetPrinterJobs(string.Empty, this._printer.DeviceId, true);
			}
			else
			{
				//ダイアログ固有のスレッドIDで通信を行う
				sasMgr.GetPrinterJobs(this._ThreadId, this._printer.DeviceId, false);
			}

			// The poll checks once per second whether the request for this DeviceId has finished.
			this._timerGridRefresh.Start();

			this._viewModel.RefreshCommand.UpdateCanExecute();
		}

		/// <summary>
		/// リソースから文字列を取得する
		/// </summary>
		/// <param name="sKey"></param>
		/// <returns></returns>
		public string GetResourceString(string sKey)
		{
			// A resource that is not a string becomes null before the escape conversion. A missing
			// key makes FindResource throw.
			return LibString.ConvertEscapeSequence(this.FindResource(sKey) as string);
		}

		/// <summary>
		/// ジョブをキャンセルします。
		/// </summary>
		public void CancelJobs(bool bAllJobs = false)
		{
			// With bAllJobs the count covers every job of the printer. Otherwise only the selected
			// grid rows count. With zero the method returns without asking.
			int nSelectedJob = bAllJobs ? this._printer.Jobs.Count : this.gridCtrl.SelectedItems.Count;
			if (nSelectedJob < 1)
			{
				return;
			}

			int[] jobIds = null;
			string sMessage = null;
			if (bAllJobs)
			{
				jobIds = (from job in this._printer.Jobs select job.JobId).ToArray();
				sMessage = Manager.App.GetString("Message.CancelAllJobs");
			}
			else
			{
				jobIds = (from job in this.gridCtrl.SelectedItems.Cast<SasCplDataPrinterJob>() select job.JobId).ToArray();

				// 個数表示メッセージ
				if (nSelectedJob > 1)
				{
					// For example, three selected rows give the multiple-jobs message formatted
					// with 3.
					sMessage = Manager.App.GetString("Message.CancelMultipleJobs", nSelectedJob);
				}
				else
				{
					sMessage = Manager.App.GetString("Message.CancelSingleJob");
				}
			}

			MessageBoxResult result = MessageBox.Show(
				sMessage,				//MessageBoxの内容
				this._printer.PrinterName,		//MessageBoxのタイトル
				MessageBoxButton.YesNo,				//MessageBoxのボタン YesNo or OK or OKCancel or YesNoCancel
				MessageBoxImage.Question			//MessageBoxのアイコン Error, Information, Question, Warning or none
				);

			if (MessageBoxResult.Yes == result)
			{
				// キャンセル処理中に変更
				this._jobsCanceling = true;
				// Only jobs whose IDs were chosen are flagged, which lets the grid mark them while
				// the requests run.
				foreach (var job in this._jobs.Where(_job => jobIds.Contains(_job.JobId)))
				{
					job.IsCanceling = true;
				}
				// The cancel timer is started before the requests are sent, so it polls while
				// JobCancelExecute blocks this task. _jobsCanceling becomes false only after every
				// request has returned or the first error has stopped the loop.
				Task.Run(() =>
				{
					// キャンセル完了判定タイマーを開始してキャンセルリクエストを送信
					this._timerJobCancel.Start();
					this.JobCancelExecute(jobIds);
					this._jobsCanceling = false;
				});
			}
		}

		/// <summary>
		/// ジョブキャンセル
		/// </summary>
		/// <param name="jobIds">キャンセルするジョブID</param>
		void JobCancelExecute(int[] jobIds)
		{
			SasClpManager sasMgr = SasClpManager.GetInstance;

			bool lastDo = false;

			// キャンセル処理用のスレッドIDを生成
			string sThreadId = Manager.App.GetSasThreadIDPrefix() + Common.App.ManagerBase.GetSasThreadIdRandomCharacter(18);
			// Requests go out one at a time under one fresh thread ID. lastDo is true only on the
			// last call: IDs [4, 9, 12] send false, false, true, and a single ID sends true at
			// once.
			for (int count = 0; count < jobIds.Length; count++)
			{
				if (count == jobIds.Length - 1)
				{
					lastDo = true;
				}

				// 最後にキャスト終了を受け付けるように
				sasMgr.PrintCancel(sThreadId, jobIds[count], lastDo);

				Exception exp = sasMgr.GetSasAccessException;
				if (exp != null)
				{
					string sMessage = Manager.App.GetOperationErrorMessageString(exp, App.EnumPrinterOperation.CancelJobs);
					Manager.App.ShowErrorMessage(sMessage, this._printer.PrinterName);
					// The first failure shows an error titled with the printer name, and the
					// remaining IDs are not sent.
					break;
				}
			}
		}

		/// <summary>
		/// SAS API Status Changed Event
		/// </summary>
		void SASAPI_StatusChanged()
		{
			// Does nothing unless the main window's DataContext is a MainViewModel. Otherwise it
			// refreshes the main window's commands and those of every job window.
			if (Manager.Window.Main.DataContext is MainViewModel)
			{
				// 全てのボタンのCanExecute()の実行
				(Manager.Window.Main.DataContext as MainViewModel).AllCommandCanExecute();
				Manager.Job.UpdateJobWindowAllCommandCanExecute();
			}
		}

		/// <summary>
		/// ダイアログのタイトルを更新する
		/// </summary>
		private void RefreshTitle()
		{
			if (null != this._printer)
			{
				// Complete data shows the raw Status. Incomplete data uses GetStatusString.
				if (this._printer.IsDataComplete)
				{
					this.Title = string.Format("{0}  -  {1}", this._printer.PrinterName, this._printer.Status);
				}
				else
				{
					this.Title = string.Format("{0}  -  {1}", this._printer.PrinterName, this._printer.GetStatusString());
				}
			}
		}

		/// <summary>
		/// ソートの実行
		/// </summary>
		/// <param name="bAscending">昇順降順</param>
		/// <param name="sSortColumnName">ソート列のネーム</param>
		/// <returns>ソート実行可否</returns>
		private bool SortExecute(EnumSortOrder bAscending, string sSortColumnName)
		{
			bool bResult = false;

			Cursor originCursor = this.Cursor;

			this.Cursor = Cursors.Wait;

			try
			{
				// BeginDataUpdate and EndDataUpdate bracket the reorder so the grid redraws once.
				// The finally block ends the update and restores the cursor even if sorting
				// throws.
				this.gridCtrl.BeginDataUpdate();

				List<SasCplDataPrinterJob> collection = null;
				IOrderedEnumerable<SasCplDataPrinterJob> newData = null;

				switch (sSortColumnName)
				{
					// ジョブID順
					case "grdColJobId":

						if (bAscending == EnumSortOrder.Ascending)
						{
							newData = this._jobs.OrderBy((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.JobId;
							});
						}
						else
						{
							newData = this._jobs.OrderByDescending((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.JobId;
							});
						}

						break;

					// ファイル名順
					case "grdColDocumentName":

						if (bAscending == EnumSortOrder.Ascending)
						{
							newData = this._jobs.OrderBy((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.DocumentName;
							});
						}
						else
						{
							newData = this._jobs.OrderByDescending((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.DocumentName;
							});
						}

						break;

					// ステータス順
					case "grdColStatus":
						if (bAscending == EnumSortOrder.Ascending)
						{
							newData = this._jobs.OrderBy((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.Status;
							});
						}
						else
						{
							newData = this._jobs.OrderByDescending((SasCplDataPrinterJob oSortItem) => {
								return oSortItem.Status;
							});
						}

						break;
				}

				// An unknown column name leaves newData null, so the list stays as it is and false
				// is returned. OrderBy is stable, so jobs with equal keys keep their current
				// order.
				if (null != newData)
				{
					collection = newData.ToList<SasCplDataPrinterJob>();
					this._jobs.Clear();
					this._jobs.AddRange(collection);

					bResult = true;
				}
			}
			finally
			{
				this.gridCtrl.EndDataUpdate();

				this.Cursor = originCursor;
			}

			return bResult;
		}

		/// <summary>ステータスバー表示文字指定</summary>
		/// <param name="resource">設定文字列リソース</param>
		private void StatusBarRefresh_Resource(string resource, bool progressVisible, bool iconVisible)
		{
			string statusText = "";

			try
			{
				// If the key cannot be resolved, the exception is swallowed and empty text is
				// shown. The progress bar and icon are still updated.
				statusText = this.GetResourceString(resource);
			}
			catch { }
			finally
			{
				this.StatusBarRefresh_Text(statusText, progressVisible, iconVisible);
			}

		}

		/// <summary>ステータスバー表示文字指定</summary>
		/// <param name="text">設定文字</param>
		private void StatusBarRefresh_Text(string text, bool progressVisible, bool iconVisible)
		{
			this.StatusText.Content = text;
			this.StatusProgressBar.IsVisible = progressVisible;
			this.StatusIcon.IsVisible = iconVisible;
		}

		#endregion


		#region EventHandler

		/// <summary>
		///  ダイアログ初期表示イベント
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベントパラメータ</param>
		private void ThemedWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// Registers this printer with the manager while the window is open.
			// ThemedWindow_Closing removes it again.
			SasClpManager.GetInstance.DeviceIdForJobWindow.Add(this._printer.DeviceId);

			this.RefreshTitle();

			// グリッド更新用タイマーの初期化
			this._timerGridRefresh = new DispatcherTimer();
			this._timerGridRefresh.Interval = new TimeSpan(0, 0, 1);
			this._timerGridRefresh.Tick += new EventHandler(this.TimerProc_GridRefresh);

			// 定期更新用タイマーの初期化
			this._timerPeriodicUpdate = new DispatcherTimer();
			this._timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
			this._timerPeriodicUpdate.Tick += new EventHandler(this.TimerProc_PeriodicUpdate);

			// ジョブキャンセル完了判定用タイマーの初期化
			this._timerJobCancel = new DispatcherTimer();
			this._timerJobCancel.Interval = new TimeSpan(0, 0, 1);
			this._timerJobCancel.Tick += new EventHandler(FinishJobCancel);

			this.StatusProgressBar.IsVisible = false;

			// The first request starts before the grid is bound. The poll only reads _jobs on a
			// later tick, by which time ItemsSource is set.
			this.RefreshJobs();

			this.gridCtrl.ItemsSource = this._jobs;
			this.gridCtrl.RefreshData();
		}

		/// <summary>
		///  ダイアログクローズ前イベント
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベントパラメータ</param>
		private void ThemedWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stops all timers so no tick runs against a closed window. It then clears canceling
			// flags left by an unfinished cancel and tells the job manager this window is gone.
			SasClpManager.GetInstance.DeviceIdForJobWindow.Remove(this._printer.DeviceId);

			// ダイアログクローズ時、グリッド更新用タイマーを停止(Nullの場合はインスタンス化されていないので処理しない)
			if (null != this._timerGridRefresh)
			{
				this._timerGridRefresh.Stop();
			}

			// ダイアログクローズ時、定期更新用タイマーを停止(Nullの場合はインスタンス化されていないので処理しない)
			if (null != this._timerPeriodicUpdate)
			{
				this._timerPeriodicUpdate.Stop();
			}

			// ダイアログクローズ時、ジョブキャンセル完了判定用タイマーを停止(Nullの場合はインスタンス化されていないので処理しない)
			if (null != this._timerJobCancel)
			{
				this._timerJobCancel.Stop();
			}

			// キャンセル待機状態を解除
			foreach (var job in this._printer.Jobs.Where(job => job.IsCanceling))
			{
				job.IsCanceling = false;
			}

			// データ受信ダイアログ削除通知
			Manager.Job.CloseJobWindow(this._printer.DeviceId);

			// The application exits only when the main window, every job window and the tray icon
			// are all hidden.
			if ((false == Manager.Window.IsMainVisible)
				&& (false == Manager.Job.IsJobWindowVisible)
				&& (false == Manager.App.TaskTrayIcon.IsVisible))
			{
				Application.Current.Shutdown();
			}

		}

		/// <summary>
		/// ダイアログのキープレスイベント
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベントパラメータ</param>
		private void dxrMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{

			// F5 
			if (Key.F5 == e.Key
				&& ModifierKeys.None == Keyboard.Modifiers && null != (base.DataContext as JobsWindowModel).RefreshCommand)
			{
				ICommand command = (base.DataContext as JobsWindowModel).RefreshCommand;

				if (null != command && true == command.CanExecute(this))
				{
					command.Execute(this);
				}
			}

		}

		/// <summary>
		/// タイマーによるグリッド表示更新
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベントパラメータ</param>
		private void TimerProc_GridRefresh(object sender, EventArgs e)
		{
			SasClpManager sasMgr = SasClpManager.GetInstance;
			bool result = false;

			bool isWait = false;
			bool isError = false;
			bool info = false;

			SasClpDataPrinter printer = null;

			string status = null;
			// Until the manager reports the request for this DeviceId as finished, the tick only
			// shows the "getting printer detail" text with the progress bar.
			if (sasMgr.SasJobAccessFinish(this._printer.DeviceId))
			{
				// タイマーをストップさせる
				this._timerGridRefresh.Stop();

				// 通信終了フラグ
				result = true;

				// Finds this window's printer in the freshly fetched data by DeviceId. It stays
				// null if the printer is no longer listed.
				foreach (SasClpDataPrinter getPrinter in sasMgr.Data.Printers)
				{
					if (this._printer.DeviceId == getPrinter.DeviceId)
					{
						printer = getPrinter;
						break;
					}
				}

				var exp = sasMgr.GetSasAccessException;

				if (exp != null)
				{
					// The response code stays 0 when neither exception type carries a response.
					// For example, a SasException with status 503 gives the server message with
					// 503, a 401 gives the authentication message with 401, and 0 gives the
					// network message.
					var responseCode = 0;

					if (exp is SasException)
					{
						responseCode = ((SasException)exp).ErrorResponse != null ? ((SasException)exp).ErrorResponse.Status : responseCode;
					}
					else if (exp is WebException)
					{
						var httpResponse = (HttpWebResponse)((WebException)exp).Response;
						responseCode = httpResponse != null ? (int)httpResponse.StatusCode : responseCode;
					}

					if (responseCode >= 500)
					{
						status = string.Format(this.GetResourceString(Const.ResourceKeys.StatusText.UnconnectedServer), responseCode);
					}
					else if (responseCode >= 400)
					{
						status = string.Format(this.GetResourceString(Const.ResourceKeys.StatusText.Unauthenticated), responseCode);
					}
					else
					{
						status = this.GetResourceString(Const.ResourceKeys.StatusText.UnconnectedNetwork);
					}
					isError = true;
				}
				else
				{
					// When the fetched data no longer contains this window's DeviceId, the count of
					// the displayed printer is used instead.
					string jobNum = string.Format(this.GetResourceString(Const.ResourceKeys.StatusText.JobNum), (printer ?? this._printer).Jobs.Count.ToString());
					status = string.Format("{0}{1}", jobNum, this.GetResourceString(Const.ResourceKeys.StatusText.Completed));
				}

				// Only a successful fetch writes the printer list, built field by field from every
				// fetched printer.
				if (exp == null)
				{
					SASPrinterListInfo savePrinters = new SASPrinterListInfo();
					foreach (SasClpDataPrinter rec in sasMgr.Data.Printers)
					{
						PrinterListItem printerItem = new PrinterListItem
						{
							DeviceId = rec.DeviceId,
							PrinterName = rec.PrinterName,
							DeviceName = rec.DeviceName,
							DeviceSerialNo = rec.DeviceSerialNo,
							GroupName = rec.GroupName,
							Status = rec.Status,
							JobNum = rec.JobNum,
							GroupId = rec.GroupId,
							LoginId = rec.LoginId,
							LastLoginAt = rec.LastLoginAt,
							PauseStatus = rec.PauseStatus,
							DeviceStatus = rec.DeviceStatus,
							IsParentGroup = rec.IsParentGroup
						};

						savePrinters.PrinterList.Add(printerItem);
					}

					savePrinters.Save(info);
				}

				// info is set only on the finished path, so the one-minute timer restarts only
				// after a request completes.
				this.SASAPI_StatusChanged();
				this._canPeriodicUpdate = true;
				info = true;
			}
			else
			{
				isWait = true;
				status = this.GetResourceString(Const.ResourceKeys.StatusText.GetttingPrinterDetail);
			}

			if (result == true)
			{
				// プリンタ詳細取得処理
				if (printer != null)
				{
					// If either list is empty there is no order to keep, so the setter replaces
					// the jobs outright.
					if (printer.Jobs.Count == 0 || _jobs.Count == 0)
					{
						Printer = printer;
					}
					else
					{
						// 表示中の並び順を維持してジョブ一覧を更新
						List<SasCplDataPrinterJob> newJobs = new List<SasCplDataPrinterJob>();
						foreach (SasCplDataPrinterJob currentJob in _jobs)
						{
							foreach (SasCplDataPrinterJob getJob in printer.Jobs)
							{
								if (currentJob.JobId == getJob.JobId)
								{
									newJobs.Add(getJob);
								}
							}
						}

						// 新しいジョブは末尾に追加
						foreach (SasCplDataPrinterJob getJob in printer.Jobs)
						{
							if (!newJobs.Contains(getJob))
							{
								newJobs.Add(getJob);
							}
						}

						_jobs.Clear();
						_jobs.AddRange(newJobs);
						this._printer = printer;
					}
				}

				// ジョブ一覧の表示更新
				if (this._printer.Jobs.Count() <= 0)
				{
					// 該当ジョブが無い場合、すべてのソートを解除
					this.gridView.AllClearMlSortSymbol();
				}

				// フォーカス位置の退避
				int focusRow = int.MinValue;
				object focusedObject = null;
				// The focused item is read before refreshing so SetGridFocus can put focus back on
				// the same job after the list contents change.
				this.gridView.GetFocusedItem(out focusRow, out focusedObject);


				// 選択位置の更新
				this.gridView.SetGridFocus(focusedObject);

				this.gridView.UpdateRow();
				this.gridCtrl.RefreshData();

				// ダイアログのタイトルを更新する
				this.RefreshTitle();
			}

			if (!string.IsNullOrEmpty(status))
			{
				// isWait shows the progress bar while the request is pending. isError shows the
				// icon when the request failed.
				StatusBarRefresh_Text(status, isWait, isError);
			}

			if (info == true)
			{
				// 定期更新タイマー開始
				this._timerPeriodicUpdate.Start();
			}
		}

		/// <summary>
		/// 定期更新タイマー更新イベント
		/// </summary>
		/// <param name="sender">呼び出し元</param>
		/// <param name="e">イベントパラメータ</param>
		private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
		{
			if (this.IsCanPeriodicUpdate)
			{
				// 更新中
				this._canPeriodicUpdate = false;

				// 最新ジョブ情報の取得
				this.RefreshJobs();
			}
		}

		/// <summary>
		/// ジョブキャンセル完了判定タイマー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FinishJobCancel(object sender, EventArgs e)
		{
			// The grid is redrawn on every tick so the canceling marks stay visible while the
			// worker task runs.
			this.gridCtrl.RefreshData();
			if (this._jobsCanceling)
			{
				// ジョブキャンセル処理が終わっていなければ待つ
				return;
			}
			// ジョブキャンセル完了判定タイマー停止
			this._timerJobCancel.Stop();

			// キャンセル待機状態を解除
			foreach (var job in this._printer.Jobs.Where(job => job.IsCanceling))
			{
				job.IsCanceling = false;
			}

			// ワークスペース表示更新
			this.RefreshJobs(true);
		}

		//-----------------------------------------
		// コントロールイベント
		//-----------------------------------------

		/// <summary>グリッドのソートが発生したイベント</summary>
		private void gridView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
		{

			// A null column, for example when sorting is cleared, leaves the current order
			// unchanged.
			if (null == oNewSortedColumn)
			{
				return;
			}

			this.SortExecute(eNewSortOrder, oNewSortedColumn.Name);
		}

		/// <summary>
		/// ポップアップメニューが開かれるとき
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PopupMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The menu is canceled unless the mouse is directly over a grid cell or row. Any
			// exception, such as a null DataContext, also keeps it canceled, because bCancel stays
			// true.
			bool bCancel = true;

			try
			{
				if (Mouse.DirectlyOver is FrameworkElement)
				{
					var datContext = ((FrameworkElement)Mouse.DirectlyOver).DataContext;

					Type dataContextType = datContext.GetType();
					if (dataContextType == typeof(EditGridCellData) || dataContextType == typeof(RowData))
					{
						bCancel = false;
					}
				}
			}
			catch
			{
			}
			finally
			{
				e.Cancel = bCancel;
			}
		}

		#endregion
	}
}
