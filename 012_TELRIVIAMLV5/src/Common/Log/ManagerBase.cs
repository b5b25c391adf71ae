/*
 * Keeps a capped in-memory list of log entries, copies each new entry to an optional auto-log
 * file, and can save the whole list to a file the user picks. The constructor publishes the
 * instance as Manager.Log. CreateUIElement then gives a view model the same list and, when the
 * application creates UI elements, builds a view bound to it. Add writes the entry to the auto-log
 * first and then removes the oldest entry if the list is at LogMax. Entries reach the auto-log
 * only between InitAutoLog and CloseAutoLog. Clear uses ViewModel, so CreateUIElement must already
 * have run.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Log.Data;
using TELRIVIA.MLV5.Common.Log.UI.View;

namespace TELRIVIA.MLV5.Common.Log
{
	/// <summary>
	/// ログ管理クラス
	/// </summary>
	public class ManagerBase : CommonManagerBase
	{
		// ----------------------------------------------------
		// フィールド
		// ----------------------------------------------------

		/// <summary>
		/// 自動ログ出力先
		/// </summary>
		private StreamWriter m_oAutoLogWriter;

		/// <summary>
		/// ログ情報リスト
		/// </summary>
		private ArrayOfLogData m_oLogs = new ArrayOfLogData();

		// ----------------------------------------------------
		// 定数
		// ----------------------------------------------------

		/// <summary>
		/// 定数値定義クラス
		/// </summary>
		private class Const
		{
			/// <summary>
			/// リソースキー定義
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// ファイルダイアログ
				/// </summary>
				public struct FileDialog
				{
					/// <summary>
					/// タイトル
					/// </summary>
					public const string Title = "FileDialog.Title";

					/// <summary>
					/// フィルター
					/// </summary>
					public const string Filter = "FileDialog.Filter";

					/// <summary>
					/// 既定のファイル名
					/// </summary>
					public const string FileName = "FileDialog.FileName";
				}

				/// <summary>
				/// ログ出力ファイル
				/// </summary>
				public struct LogFile
				{
					/// <summary>
					/// 基本情報
					/// </summary>
					public const string BaseInfo = "LogFile.BaseInfo";

					/// <summary>
					/// バージョン
					/// </summary>
					public const string Version = "LogFile.Version";

					/// <summary>
					/// アプリケーション
					/// </summary>
					public const string Application = "LogFile.Application";

					/// <summary>
					/// ログファイル作成者
					/// </summary>
					public const string Creator = "LogFile.Creator";

					/// <summary>
					/// ログ情報（件数情報付き）
					/// </summary>
					public const string LogInfo = "LogFile.LogInfo";

					/// <summary>
					/// 自動出力ログ情報（件数情報なし）
					/// </summary>
					public const string LogInfoAuto = "LogFile.LogInfoAuto";
				}

				/// <summary>
				/// メッセージボックス
				/// </summary>
				public struct MessageBoxText
				{
					/// <summary>
					/// 保存失敗
					/// </summary>
					public const string W_SaveFailed = "MessageBoxText.W_SaveFailed";

					/// <summary>
					/// 疑問メッセージ：クリア
					/// </summary>
					public const string Q_Clear = "MessageBoxText.Q_Clear";
				}

				/// <summary>
				/// 時間
				/// </summary>
				public struct Time
				{
					/// <summary>
					/// 表示形式
					/// </summary>
					public const string Format = "Time.Format";
				}
			}
		}

		// ----------------------------------------------------
		// コンストラクタ
		// ----------------------------------------------------

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected ManagerBase()
			: base("Common/Log/String.xaml")
		{
			// Published as soon as the instance is constructed, before CreateUIElement or
			// Initialize run.
			Manager.Log = this;
		}

		// ----------------------------------------------------
		// プロパティ
		// ----------------------------------------------------

		/// <summary>
		/// ログ最大数
		/// </summary>
		public virtual int LogMax
		{
			get
			{
				// Default capacity that subclasses may override. With 1000 and a full list, Add
				// removes the oldest entry, so the count stays at 1000.
				return 1000;
			}
		}

		/// <summary>
		/// ログ表示ビュー
		/// </summary>
		public LogView LogView { get; private set; }

		/// <summary>
		/// ログ表示ビューモデル
		/// </summary>
		public LogViewModel ViewModel { get; private set; }

		/// <summary>
		/// ログ情報がある
		/// </summary>
		public bool HasLog
		{
			get
			{
				return this.m_oLogs.Count > 0;
			}
		}

		/// <summary>
		/// コマンドの使用可否
		/// </summary>
		public virtual bool IsCommandEnabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 保存できる
		/// </summary>
		public bool CanSave
		{
			get
			{
				// Save checks this first and returns Cancel without opening a dialog unless
				// commands are enabled and at least one entry exists.
				if (!this.IsCommandEnabled) { return false; }
				if (!this.HasLog) { return false; }

				return true;
			}
		}

		/// <summary>
		/// 時間の表示形式
		/// </summary>
		public string TimeFormat
		{
			get
			{
				// Format string read from resources. Both SaveLog and OutputAutoLog apply it to
				// each entry's Time.
				return GetBaseString(Const.ResourceKeys.Time.Format);
			}
		}

		/// <summary>
		/// ログファイル作成者
		/// </summary>
		public string Creator { get; set; }

		/// <summary>
		/// ログファイル作成者を出力するかどうか
		/// </summary>
		public virtual bool IsCreatorOutput
		{
			get
			{
				// Defaults to false, so SaveLog leaves out the creator line unless a subclass
				// overrides this. InitAutoLog decides by application type instead.
				return false;
			}
		}

		// ----------------------------------------------------
		// メソッド
		// ----------------------------------------------------

		/// <summary>
		/// UI要素を作成する
		/// </summary>
		public void CreateUIElement()
		{
			this.ViewModel = new LogViewModel();
			// The view model gets the same list instance, so later Add and Clear calls show
			// through it.
			this.ViewModel.Logs = this.m_oLogs;

			// Without UI elements, LogView stays null, but ViewModel still exists.
			if (Manager.App.IsCreateUIElement)
			{
				this.LogView = new LogView();
				this.LogView.DataContext = this.ViewModel;

				this.ViewModel.SetCommandBindings(this.LogView);
			}
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>true:初期化成功、false:初期化失敗</returns>
		public override bool Initialize(out string sError)
		{
			// Nothing to prepare, so this always succeeds with an empty error.
			sError = string.Empty;

			return true;
		}

		/// <summary>
		/// クリアする
		/// </summary>
		public void Clear()
		{
			this.m_oLogs.Clear();
			// ViewModel must already exist, so CreateUIElement has to run before this.
			this.ViewModel.ShowLog();
		}

		/// <summary>
		/// クリアする
		/// </summary>
		public void ClearLog()
		{
			// Only an OK answer clears the list. Any other answer leaves it unchanged.
			if (MessageBoxBase.ShowQuestionLevelMessage(GetBaseString(Const.ResourceKeys.MessageBoxText.Q_Clear)) == MessageBoxResult.OK)
			{
				this.Clear();
			}
		}

		/// <summary>
		/// ログを追加する
		/// </summary>
		/// <param name="oLogData">ログ情報</param>
		public void Add(LogData oLogData)
		{
			// Written before the cap is applied, so the auto-log file keeps entries that the
			// in-memory list later drops.
			this.OutputAutoLog(oLogData);

			// Index 0 holds the oldest entry because entries are only appended.
			if (this.m_oLogs.Count >= this.LogMax) { this.m_oLogs.RemoveAt(0); }
			this.m_oLogs.Add(oLogData);
		}

		/// <summary>
		/// 保存する
		/// </summary>
		/// <returns>OK:保存処理を行った、Cancel:保存しなかった</returns>
		public EnumResult Save()
		{
			if (!this.CanSave) { return EnumResult.Cancel; }

			CustomSaveFileDialog oDlg = CustomSaveFileDialog.Create(EnumFileDialogType.SaveLog);
			oDlg.Title = GetBaseString(Const.ResourceKeys.FileDialog.Title);
			oDlg.Filter = GetBaseString(Const.ResourceKeys.FileDialog.Filter);

			DateTime dt = DateTime.Now;
			// The default name is a resource pattern filled with zero-padded date parts. For
			// example, month 3 becomes "03" and minute 5 becomes "05".
			oDlg.FileName = GetBaseString(Const.ResourceKeys.FileDialog.FileName,
				dt.Year.ToString("#0000"),
				dt.Month.ToString("#00"),
				dt.Day.ToString("#00"),
				dt.Hour.ToString("#00"),
				dt.Minute.ToString("#00")
				);

			// The dialog is owned by the main window. Any result other than OK returns Cancel and
			// writes nothing.
			EnumResult oResult = oDlg.ShowDialog(Application.Current.MainWindow);
			if (!oResult.Equals(EnumResult.OK))
			{
				return EnumResult.Cancel;
			}

			string sError;
			// A failed write only shows a warning with the exception message. The method still
			// returns OK because a save was attempted.
			if (!this.SaveLog(oDlg.FileName, out sError))
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetBaseString(Const.ResourceKeys.MessageBoxText.W_SaveFailed, sError));

			}

			return EnumResult.OK;
		}

		/// <summary>
		/// ログ情報検索の前へボタンの使用可否を更新し、イベントを発生する
		/// </summary>
		/// <param name="bCanExecute">
		/// コマンドを実行できます。
		/// false：実行できない
		/// true：実行できる
		/// </param>
		public virtual void RfreshSearchPrevCanExecute(bool bCanExecute)
		{
		}

		/// <summary>
		/// ログ情報検索の次へボタンの使用可否を更新し、イベントを発生する
		/// </summary>
		/// <param name="bCanExecute">
		/// コマンドを実行できます。
		/// false：実行できない
		/// true：実行できる
		/// </param>
		public virtual void RfreshSearchNextCanExecute(bool bCanExecute)
		{
		}

		/// <summary>
		/// 自動出力ログを初期化する
		/// </summary>
		/// <param name="sAutoLogFilePath">自動出力ログファイルパス</param>
		public void InitAutoLog(string sAutoLogFilePath)
		{
			// Closes any writer that is still open, so at most one auto-log file is held at a
			// time.
			if (this.m_oAutoLogWriter != null) { this.CloseAutoLog(); }
			try
			{
				// Overwrites the file rather than appending and encodes it as UTF-16.
				this.m_oAutoLogWriter = new StreamWriter(sAutoLogFilePath, false, Encoding.Unicode);

				this.m_oAutoLogWriter.WriteLine(GetBaseString(Const.ResourceKeys.LogFile.BaseInfo));
				this.m_oAutoLogWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Version), Manager.App.ProductVersion));
				this.m_oAutoLogWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Application), Manager.App.Name));
				// The creator line is written only for the MLConvert application type.
				// IsCreatorOutput is not checked here.
				if (Manager.App.ApplicationType == EnumApplicationType.MLConvert) { this.m_oAutoLogWriter.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Creator), this.Creator)); }
				this.m_oAutoLogWriter.WriteLine(string.Empty);
				// This header has no count because the number of entries is not known when the
				// file starts.
				this.m_oAutoLogWriter.WriteLine(GetBaseString(Const.ResourceKeys.LogFile.LogInfoAuto));
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

		/// <summary>
		/// 自動出力ログを閉じる
		/// </summary>
		public void CloseAutoLog()
		{
			// An error from Close is reported, and the finally block still disposes the writer and
			// clears the field.
			try
			{
				if (this.m_oAutoLogWriter != null)
				{
					try
					{
						this.m_oAutoLogWriter.Close();
					}
					catch (Exception oException)
					{
						HandleException(oException, true);
					}
				}
			}
			finally
			{
				if (this.m_oAutoLogWriter != null)
				{
					this.m_oAutoLogWriter.Dispose();
					// With the field null, OutputAutoLog skips writing and InitAutoLog can open a
					// new file.
					this.m_oAutoLogWriter = null;
				}
			}
		}

		/// <summary>
		/// ログを保存する
		/// </summary>
		/// <param name="sFilePath">ファイルパス</param>
		/// <param name="sError">エラーメッセージ</param>
		/// <returns>true:保存成功、false:保存失敗</returns>
		private bool SaveLog(string sFilePath, out string sError)
		{
			sError = string.Empty;

			try
			{
				// One builder is reused for every entry and reset by setting Length to 0.
				StringBuilder oBuilder = new StringBuilder();

				// Writes the same header lines as the auto-log, then the entries, overwriting the
				// file in UTF-16. The using block closes the file even when a write throws.
				using (StreamWriter sw = new StreamWriter(sFilePath, false, Encoding.Unicode))
				{
					sw.WriteLine(GetBaseString(Const.ResourceKeys.LogFile.BaseInfo));
					sw.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Version), Manager.App.ProductVersion));
					sw.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Application), Manager.App.Name));
					if (this.IsCreatorOutput) { sw.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.Creator), this.Creator)); }
					sw.WriteLine(string.Empty);
					// This header is filled with the current number of entries.
					sw.WriteLine(string.Format(GetBaseString(Const.ResourceKeys.LogFile.LogInfo), this.m_oLogs.Count));

					foreach (LogData oItem in this.m_oLogs)
					{
						oBuilder.Length = 0;
						// Line layout: time, tab, event name, tab, event type, with ":remarks"
						// appended to either part only when its remarks are not empty. For
						// example, name "Open" without remarks and type "Info" with remarks "x"
						// give "<time>\tOpen\tInfo:x".
						oBuilder.Append(oItem.Time.ToString(this.TimeFormat));
						oBuilder.Append("\t");
						oBuilder.Append(oItem.EventName);
                        if (!string.IsNullOrEmpty(oItem.EventNameRemarks))
                        {
                            oBuilder.Append(":");
                            oBuilder.Append(oItem.EventNameRemarks);
                        }
                        oBuilder.Append("\t");
						oBuilder.Append(oItem.EventType);
                        if (!string.IsNullOrEmpty(oItem.EventTypeRemarks))
                        {
                            oBuilder.Append(":");
                            oBuilder.Append(oItem.EventTypeRemarks);
                        }
                        sw.WriteLine(oBuilder.ToString());
					}
				}

				return true;
			}
			catch (Exception oException)
			{
				// Save shows this message in its warning box.
				sError = oException.Message;
			}

			return false;
		}

		/// <summary>
		/// ログを出力する
		/// </summary>
		/// <param name="oItem">ログ情報</param>
		private void OutputAutoLog(LogData oItem)
		{
			// Nothing is written unless InitAutoLog has opened a writer that has not since been
			// closed.
			if (this.m_oAutoLogWriter == null) { return; }
			try
			{
				StringBuilder oBuilder = new StringBuilder();
				
				oBuilder.Length = 0;
				// Same line layout as SaveLog, so both files read the same way.
				oBuilder.Append(oItem.Time.ToString(this.TimeFormat));
				oBuilder.Append("\t");
				oBuilder.Append(oItem.EventName);
                if (!string.IsNullOrEmpty(oItem.EventNameRemarks))
                {
                    oBuilder.Append(":");
                    oBuilder.Append(oItem.EventNameRemarks);
                }
                oBuilder.Append("\t");
				oBuilder.Append(oItem.EventType);
                if (!string.IsNullOrEmpty(oItem.EventTypeRemarks))
                {
                    oBuilder.Append(":");
                    oBuilder.Append(oItem.EventTypeRemarks);
                }

                // Any exception while formatting or writing is swallowed, so Add still stores the
                // entry.
                this.m_oAutoLogWriter.WriteLine(oBuilder.ToString());
			}
			catch
			{
			}
		}
	}
}
