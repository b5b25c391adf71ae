/*
 * Periodically writes a snapshot of the open document to a backup file while the application is
 * idle, and deletes that backup when auto-save stops. Start works out the backup path and starts a
 * dispatcher timer. On each tick, under LockObject, the save is skipped if the previous save task
 * is still running; otherwise Manager.File.MLFile is cloned, format and version data are stamped
 * on the clone, and a pool task opens the backup lazily and overwrites it with the XML-serialized
 * clone. A save happens only when CanAutoSave holds and Editable is true, and each save clears
 * Editable again. Stop and Dispose close and delete the backup, and Wait polls until the current
 * save task has finished.
 */
using System;
using System.IO;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Threading;
using System.Xml.Serialization;
using System.Globalization;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>自動保存のクラス</summary>
    public abstract class AutoSaveBase : IDisposable
    {
        #region メンバ変数

        /// <summary>保存ファイルパス</summary>
        private string m_sFilePath = string.Empty;
        /// <summary>ファイルストリーム</summary>
        private FileStream m_oFileStream;
        /// <summary>自動保存可能かどうか</summary>
        private bool m_bEditable;

        /// <summary>待機用オブジェクト</summary>
        private object m_oLockObject = new object();
        /// <summary>定期処理</summary>
        private DispatcherTimer m_oTimer;
        /// <summary>自動保存を行うタスク</summary>
        private Task m_oTask;

        /// <summary>解放中かどうか</summary>
        protected bool m_bDispose;

        #endregion

        #region プロパティ

        /// <summary>自動保存が可能かどうか(抽象プロパティ)</summary>
        protected abstract bool CanAutoSave { get; }
        /// <summary>自動保存の間隔(抽象プロパティ)</summary>
        protected abstract int AutoSaveInterval { get; }

        /// <summary>自動保存可能かどうか。</summary>
        public bool Editable
        {
            get { return m_bEditable; }
            // Setting true arms the next timer tick to save; the tick sets it back to false as
            // soon as it starts a save.
            set { m_bEditable = value; }
        }

        /// <summary>クラスのロック用オブジェクト</summary>
        public object LockObject
        {
            // Returns the object the timer tick locks while it checks and replaces the save task;
            // code that locks it too cannot overlap that check-and-start step.
            get { return m_oLockObject; }
        }

        /// <summary>タスクが停止しているかどうか</summary>
        private bool IsTaskStop
        {
            get
            {
                if (m_oTask == null) { return true; }
                // Only these three final states count as stopped; Created, WaitingToRun or Running
                // keep Wait polling and make a tick skip its save.
                if (m_oTask.Status == TaskStatus.RanToCompletion || m_oTask.Status == TaskStatus.Canceled || m_oTask.Status == TaskStatus.Faulted)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>自動保存のインスタンスを初期化する</summary>
        public AutoSaveBase()
        {
            //アプリケーションのアイドル時に実行する
            m_oTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so
            // AutoSaveTimer, and its reads of Manager.File before the task starts, run on that
            // thread.
            m_oTimer.Tick += new EventHandler(AutoSaveTimer);
        }

        #endregion

        #region メソッド

        /// <summary>自動保存を開始する</summary>
        public void Start()
        {
            try
            {
                // When the subclass reports auto-save is not possible, the timer is stopped and
                // any open backup file is closed and deleted.
                if (!CanAutoSave)
                {
                    StopAndClose();
                    return;
                }

                // The backup path is derived from the current document path; the stream itself is
                // opened later, by the first save task.
                string sPath = Manager.File.GetAutoBackupFilePath(Manager.File.FilePath);

                // A backup already open under a different path is closed and deleted before the
                // new path is taken.
                if (m_oFileStream != null && m_oFileStream.Name != sPath)
                {
                    StopAndClose();
                }

                // Assigned after StopAndClose, which blanks m_sFilePath; in the other order the
                // new path would be wiped and no backup would ever be opened.
                m_sFilePath = sPath;

                // The interval is in minutes: an AutoSaveInterval of 5 gives TimeSpan(0, 5, 0), a
                // tick every five minutes.
                m_oTimer.Interval = new TimeSpan(0, this.AutoSaveInterval, 0);
                m_oTimer.Start();
            }
            catch { }
        }
        /// <summary>自動保存を停止する</summary>
        public void Stop()
        {
            try
            {
                // Any exception from closing or deleting the backup is swallowed, so Stop never
                // throws.
                StopAndClose();
            }
            catch {}
        }
        /// <summary>現在の保存待ちのタスクが全完了するまで待機する</summary>
        public void Wait()
        {
            try
            {
                // Returns at once when no task has been started; otherwise it blocks the calling
                // thread in 30 ms steps until the task reaches a final state.
                while (!IsTaskStop)
                {
                    System.Threading.Thread.Sleep(30);
                }
            }
            catch { }
        }

        /// <summary>このオブジェクトによって使用されているすべてのアンマネージ リソースを解放します</summary>
        public void Dispose()
        {
            try
            {
                // The timer is stopped and the backup deleted before waiting, and the handler is
                // unhooked so no further tick can start a save.
                StopAndClose();
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                m_oTimer.Tick -= new EventHandler(AutoSaveTimer);
                Wait();
            }
            catch { }
            finally
            {
                // Runs even when an earlier step threw, so m_bDispose is set in every case.
                if (m_oTask != null)
                {
                    m_oTask.Dispose();
                }
                m_bDispose = true;
            }
        }

        /// <summary>
        /// 自動保存タイマー処理
        /// </summary>
        /// <param name="sender">タイマー</param>
        /// <param name="e">イベント情報</param>
        private void AutoSaveTimer(object sender, EventArgs e)
        {
            try
            {
                // The lock is held only while the task is checked and queued; the file write
                // itself runs on the pool thread outside it.
                lock (LockObject)
                {
                    //2回保存処理を同時に処理しないようにする
                    if (!IsTaskStop)
                    {
                        return;
                    }

                    try
                    {
                        // A finished task is disposed and the field cleared before any of the
                        // early returns below, so a tick that saves nothing leaves m_oTask null.
                        if (m_oTask != null)
                        {
                            m_oTask.Dispose();
                        }
                    }
                    catch { }
                    finally
                    {
                        m_oTask = null;
                    }

                    if (!CanAutoSave)
                    {
                        return;
                    }

                    // Unless Editable has been set true since the last save, the tick writes
                    // nothing.
                    if (!m_bEditable)
                    {
                        return;
                    }

                    if (Manager.File.MLFile == null)
                    {
                        return;
                    }

                    // The clone, not the live document, is stamped and serialized, so the fields
                    // changed below never touch Manager.File.MLFile.
                    MLFile oMLFile = Manager.File.MLFile.Clone() as MLFile;
                    m_bEditable = false; //保存
                    // Creator name and version come from the chosen output format and version; an
                    // MLV6 target instead records the application's own version as FileVersion and
                    // the chosen output version as MLFileVersion.
                    oMLFile.CreatorProductName = oMLFile.FileInfoSettings.FileFormat.ToString();
                    oMLFile.FileVersion = (int)oMLFile.FileInfoSettings.OutputFileVersion;
                    if (oMLFile.CreatorProductName == MLV5.Common.App.EnumMLFileFormat.MLV6.ToString())
                    {
                        oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                        oMLFile.MLFileVersion = (int)oMLFile.FileInfoSettings.OutputFileVersion;
                    }
                    // This flag overrides the above: the backup is labelled MLV5 with the
                    // application's file version, whatever output format was chosen.
                    if (Manager.File.IsSaveAsLatestMLV5FileVersion)
                    {
                        oMLFile.CreatorProductName = MLV5.Common.App.EnumMLFileFormat.MLV5.ToString();
                        oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                    }

                    //更新履歴を設定
                    TELRIVIA.MLV5.Common.File.Data.UpdateHistoryItem oNodes = Manager.File.CreateUpdateHistoryItem(oMLFile.FileInfoSettings, true);
                    oMLFile.SetUpdateHistory(oNodes);

                    //保存で不必要な情報削除
                    oMLFile.RemoveUnusedInfobySave();
                    // Captured here and applied inside the task, so the save runs under the same
                    // culture and UI culture as this thread.
                    CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
                    CultureInfo oUICulture = Thread.CurrentThread.CurrentUICulture;
                    //保存処理タスクを初期実行
                    m_oTask = Task.Factory.StartNew(() =>
                    {
                        // Every exception in the task is swallowed, so the task ends
                        // RanToCompletion even when a save fails, and the failure is not reported.
                        try
                        {
                            //保存処理中の変更があるとXmlSerializerがエラーになるのでクローンを使用して保存
                            Thread.CurrentThread.CurrentCulture = oCulture;
                            Thread.CurrentThread.CurrentUICulture = oUICulture;

                            // The backup stream is opened lazily in Edit mode on the first save
                            // after Start; if opening throws, the field stays null and this save
                            // writes nothing.
                            if (this.m_oFileStream == null && !string.IsNullOrEmpty(m_sFilePath))
                            {
                                try
                                {
                                    string sMessage;
                                    m_oFileStream = Library.OpenMLFile(m_sFilePath, EnumOpenMode.Edit, out sMessage);
                                }
                                catch
                                {
                                    m_oFileStream = null;
                                }
                            }

                            // Writing only when the stream name equals the current path keeps an
                            // outdated stream from receiving the snapshot.
                            if (m_oFileStream != null && m_oFileStream.Name == m_sFilePath)
                            {
                                // The clone's path settings are updated with the document folder
                                // and the backup file's folder before it is written.
                                oMLFile.UpdatePathSetting(Manager.File.Folder, Path.GetDirectoryName(m_sFilePath));

                                // The stream is truncated and rewound before serializing, so each
                                // save replaces the whole file; without truncation, a shorter
                                // snapshot would leave old bytes after the new XML.
                                XmlSerializer oSerializer = new XmlSerializer(typeof(MLFile));

                                //ファイルストリームの現在のバイト数を0に設定
                                m_oFileStream.SetLength(0);
                                //ファイルストリーム内の場所を先頭に設定
                                m_oFileStream.Seek(0, SeekOrigin.Begin);
                                //便宜上、先頭から書き込む
                                oSerializer.Serialize(m_oFileStream, oMLFile);
                            }
                        }
                        catch { }
                    });
                }
            }
            catch { }
        }

        /// <summary>自動保存を停止しバックアップファイルを削除する</summary>
        private void StopAndClose()
        {
            try
            {
                // The timer is stopped first so that no tick runs while the backup is being
                // removed.
                m_oTimer.Stop();
                if (m_oFileStream != null)
                {
                    // The name is read before closing because it is needed afterwards to delete
                    // the file.
                    string sPath = m_oFileStream.Name;
                    Library.CloseMLFile(m_oFileStream);
                    Library.DeleteFile(sPath);
                }
            }
            finally
            {
                // Path and stream are cleared even when closing or deleting throws; the exception
                // still propagates to the caller.
                m_sFilePath = string.Empty;
                m_oFileStream = null;
            }
        }

        #endregion
    }
}
