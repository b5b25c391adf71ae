/*
 * Keeps loaded ML files in a process-wide, thread-safe dictionary keyed by upper-cased path and
 * capped at Const.CacheMaxCount entries. GetMLFile builds an entry through CreateCacheInfo on a
 * miss. On a hit it asks IsNeedReload whether the last write time of the ML file, or of the global
 * information file it references, has changed, and rebuilds the entry if so. Building an entry
 * loads the ML file, then loads the global file when its input objects use a global variable, and
 * merges both files' variables into the ML file's input settings. A load error is stored with the
 * entry and reported as the failure result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;

namespace TELRIVIA.MLV5.MLWatchLibrary.Application
{
    /// <summary>
    /// MLファイルのキャッシュを管理するクラスです。
    /// </summary>
    public static class MLFileCacheController
    {
        /// <summary>
        /// MLのファイルキャッシュ.
        /// </summary>
        private static ConcurrentDictionary<string, MLFileCacheInfo> m_oMLFileCaches;

        /// <summary>
        /// クラス初期化.
        /// </summary>
        static MLFileCacheController()
        {
            // The first argument is the concurrency level and the second only the initial
            // capacity. The dictionary itself does not limit its size; the 200-entry cap is
            // enforced by GetMLFile before each add.
            m_oMLFileCaches = new ConcurrentDictionary<string, MLFileCacheInfo>(MultiThreadSettings.ThreadCountMaxValue, Const.CacheMaxCount);
        }

        /// <summary>
        /// MLファイル取得.
        /// </summary>
        /// <param name="MLFilePath">取得対象のファイルパス。</param>
        /// <param name="MLFile">取得成功で有効値が格納されます。</param>
        /// <param name="ErrorMassage">取得失敗で[エラー内容を示す文字列]、取得成功で[空文字]が格納されます。</param>
        /// <returns>[取得成功：true] / [取得失敗：false]</returns>
        public static bool GetMLFile(string MLFilePath, out MLFile MLFile, out string ErrorMassage)
        {
            // Upper-casing makes paths that differ only in letter case share one entry. A null or
            // empty path maps to the empty key.
            var sKey = ConvertKey(MLFilePath);
            MLFileCacheInfo oMLFileCache;
            if (!m_oMLFileCaches.TryGetValue(sKey, out oMLFileCache))
            {
                var nowCount = m_oMLFileCaches.Count;
                // Eviction happens only on a miss, once the count has reached 200, and removes at
                // most one entry before the new one is added.
                if (Const.CacheMaxCount <= nowCount)
                {
                    // ConcurrentDictionary does not enumerate in insertion order, so the removed
                    // entry is whichever comes first, not necessarily the oldest. On an empty
                    // dictionary FirstOrDefault yields a default pair with a null key.
                    var removekey = m_oMLFileCaches.FirstOrDefault().Key;
                    if (!string.IsNullOrEmpty(removekey))
                    {
                        MLFileCacheInfo oRemovedMLFileCache;
                        m_oMLFileCaches.TryRemove(removekey, out oRemovedMLFileCache);
                    }
                }
                // The entry is built before TryAdd. If another thread stored the same key first,
                // TryAdd returns false and this call still returns its own freshly built info,
                // while the dictionary keeps the other thread's entry.
                oMLFileCache = CreateCacheInfo(MLFilePath);
                m_oMLFileCaches.TryAdd(sKey, oMLFileCache);
            }
            else
            {
                if (IsNeedReload(MLFilePath, oMLFileCache))
                {
                    var newcache = CreateCacheInfo(MLFilePath);
                    // TryUpdate replaces the entry only if it is still the instance read above. If
                    // another thread already replaced it, the update is dropped, but this call
                    // still returns newcache.
                    m_oMLFileCaches.TryUpdate(sKey, newcache, oMLFileCache);
                    oMLFileCache = newcache;
                }
            }

            // An entry built from a failed load stays cached with its error. Later calls report
            // the same failure until IsNeedReload sees a changed write time.
            MLFile = oMLFileCache.MLFile;
            ErrorMassage = oMLFileCache.ErrorMessage;
            // Success depends only on the error message being null or empty. MLFile may still be
            // set when the error came from loading the global file.
            return string.IsNullOrEmpty(ErrorMassage);
        }

        #region プライベートメソッド

        /// <summary>
        /// キャッシュ用にパスを変換します.
        /// </summary>
        /// <param name="MLFilePath">変換対象のパス。</param>
        /// <returns>変換結果。</returns>
        private static string ConvertKey(string MLFilePath)
        {
            if (!string.IsNullOrEmpty(MLFilePath))
            {
                return MLFilePath.ToUpper();
            }
            return string.Empty;
        }

        /// <summary>
        /// MLファイルを読み込みます.
        /// </summary>
        /// <param name="MLFilePath">MLファイルパス。</param>
        /// <param name="MLFile">出力：MLファイル(nullは読み込み失敗)。</param>
        /// <param name="LastWriteTime">出力：MLファイル日時(nullは読み込み失敗)。</param>
        /// <param name="MLFileLoadError">出力：読み込み失敗の場合にエラー内容が格納されます。</param>
        private static void LoadMLFile(string MLFilePath, out MLFile MLFile, out DateTime? LastWriteTime, out string MLFileLoadError)
        {
            // The write time is read before the file is loaded. This is the time IsNeedReload
            // later compares against.
            LastWriteTime = Common.File.Library.TryGetLastWriteTime(MLFilePath);
            MLFile = Common.File.Library.LoadMLFile(MLFilePath, out MLFileLoadError);
        }

        /// <summary>
        /// MLFilePath からキャッシュ情報を作成します。
        /// ML参照と別ファイルパスを参照している場合は、別ファイルも読み込みします。
        /// </summary>
        /// <param name="MLFilePath">MLファイルパス。</param>
        /// <returns>出力：MLファイル(nullは読み込み失敗)。</returns>
        private static MLFileCacheInfo CreateCacheInfo(string MLFilePath)
        {
            MLFile mlFile;
            DateTime? mlFileLastWriteTime;
            string error;
            // The global file load below writes to the same error variable, so its result replaces
            // this one whenever that load runs.
            LoadMLFile(MLFilePath, out mlFile, out mlFileLastWriteTime, out error);

            MLFile dataFile = null;
            DateTime? dataFileLastWriteTime = null;
            var dataFilePath = string.Empty;
            try
            {
                // The global path is taken from the loaded ML file's design settings. If loading
                // the ML file gave no MLFile, no global load is attempted.
                if (TryGetGlobalFilePath(MLFilePath, mlFile, out dataFilePath))
                {
                    LoadMLFile(dataFilePath, out dataFile, out dataFileLastWriteTime, out error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from resolving or loading the global file are not rethrown. They
                // become the entry's error, so GetMLFile returns false for this path.
                error = ex.Message;
            }

            // This runs even when the global file was not loaded. dataFilePath may then be empty
            // or set, and dataFile null.
            UpdateInputSettings(mlFile, dataFilePath, dataFile);

            return new MLFileCacheInfo(mlFile, mlFileLastWriteTime, dataFileLastWriteTime, error);
        }

        /// <summary>
        /// キャッシュ再読み込みが必要かを判定します。
        /// ML と 別ファイル 両方の更新日時を監視します。
        /// </summary>
        /// <param name="MLFilePath">MLファイルパス。</param>
        /// <param name="MLFileCacheInfo">キャッシュ情報。</param>
        /// <returns>[再読み込み必要:true]/[再読み込み不要:false]</returns>
        private static bool IsNeedReload(string MLFilePath, MLFileCacheInfo MLFileCacheInfo)
        {
            if (MLFileCacheInfo == null)
            {
                return true;
            }

            // Example: stored 10:00 and now 10:05 gives a reload. If both times are null, the
            // layout check is skipped.
            var nowLastWriteTime = Common.File.Library.TryGetLastWriteTime(MLFilePath);
            // A null stored time means the layout file's time could not be read at load; such an
            // entry is reloaded once the layout's time becomes readable.
            if (MLFileCacheInfo.LastWriteTime != null || nowLastWriteTime != null)
            {
                if (nowLastWriteTime != MLFileCacheInfo.LastWriteTime)
                {
                    return true;
                }
            }

            var dataFilePath = string.Empty;
            // The global path is resolved from the cached MLFile, not a freshly loaded one. A
            // change to which file it references is noticed only after the ML file's own time
            // changes.
            if (TryGetGlobalFilePath(MLFilePath, MLFileCacheInfo.MLFile, out dataFilePath))
            {
                var nowDataFileLastWriteTime = Common.File.Library.TryGetLastWriteTime(dataFilePath);
                // If the shared file's time was null at load, changes to that file never force a
                // reload.
                if (MLFileCacheInfo.GlobalFileLastWriteTime != null)
                {
                    if (nowDataFileLastWriteTime != MLFileCacheInfo.GlobalFileLastWriteTime)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 別ファイルパスを取得します。
        /// </summary>
        /// <param name="MLFilePath">MLファイルパス。</param>
        /// <param name="MLFile">MLファイルデータ。</param>
        /// <param name="GlobalFilePath">出力：データファイルパス。</param>
        /// <returns>[取得成功:true]/[取得失敗:false]</returns>
        private static bool TryGetGlobalFilePath(string MLFilePath, MLFile MLFile, out string GlobalFilePath)
        {
            // The out value is assigned first, so callers get an empty string on every false
            // return.
            GlobalFilePath = string.Empty;
            if (string.IsNullOrEmpty(MLFilePath)) { return false; }
            if (MLFile == null) { return false; }
            if (MLFile.DesignSettings == null) { return false; }
            if (MLFile.InputSettings == null) { return false; }
            if (MLFile.InputSettings.InputObjects == null) { return false; }
            //グローバル変数が出現しているか。
            if (!MLFile.InputSettings.InputObjects.HasGlobalVariable()) { return false; }
            //別ファイルパスを取得する。
            GlobalFilePath = MLFile.DesignSettings.GlobalInformationFile;
            if (string.IsNullOrEmpty(GlobalFilePath)) { return false; }
            //パス解決
            if (!Path.IsPathRooted(GlobalFilePath))
            {
                // A relative path is resolved against the ML file's path. An already rooted path
                // is used as written. The file is not checked for existence here.
                GlobalFilePath = LibString.GetRootedPathFromBasePath(MLFilePath, GlobalFilePath);
            }
            return true;
        }

        /// <summary>
        /// 変数の最新値を設定します。
        /// </summary>
        /// <param name="MLFile">MLファイル。</param>
        /// <param name="GlobalFilePath">別ファイルパス。</param>
        /// <param name="GlobalFile">別ファイル。</param>
        private static void UpdateInputSettings(MLFile MLFile, string GlobalFilePath, MLFile GlobalFile)
        {
            if (MLFile == null) { return; }
            if (MLFile.InputSettings == null) { return; }
            if (MLFile.InputSettings.InputObjects == null) { return; }

            ArrayOfInputObject oInputObjects = null;
            ArrayOfVariable oVariables = null;
            ArrayOfVariable oGlobalVariables = null;
            oInputObjects = MLFile.InputSettings.InputObjects;
            // When no global file was loaded, null is passed for the global variables below.
            oVariables = MLFile.Variables;
            if (GlobalFile != null)
            {
                oGlobalVariables = GlobalFile.Variables;
            }
            oInputObjects.UpdateVariableSetting(oVariables, GlobalFilePath, oGlobalVariables);

            ExternalFileSettings oExternalFileSettings;
            // The refreshed external file settings replace the old ones on the same MLFile
            // instance. The cached object is changed in place.
            Common.Input.Library.RefreshExternalFileSettings(MLFile.InputSettings.ExternalFileSettings, oInputObjects, out oExternalFileSettings);
            MLFile.InputSettings.ExternalFileSettings = oExternalFileSettings;
        }
        #endregion

        #region クラス

        /// <summary>
        /// MLファイルキャッシュ情報.
        /// </summary>
        private class MLFileCacheInfo
        {
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            /// <param name="MLFile">MLファイルデータ。</param>
            /// <param name="LastWriteTime">ファイル最終更新日時。</param>
            /// <param name="GlobalFileLastWriteTime">別ファイル最終更新日時。</param>
            /// <param name="ErrorMessage">エラーメッセージ。</param>
            public MLFileCacheInfo(MLFile MLFile, DateTime? LastWriteTime, DateTime? GlobalFileLastWriteTime, string ErrorMessage)
            {
                // The global file time is null when no global file was loaded. IsNeedReload then
                // never reloads because of that file.
                this.MLFile = MLFile;
                this.LastWriteTime = LastWriteTime;
                this.GlobalFileLastWriteTime = GlobalFileLastWriteTime;
                this.ErrorMessage = ErrorMessage;
            }

            /// <summary>
            /// MLファイルデータ。
            /// </summary>
            public MLFile MLFile { get; set; }

            /// <summary>
            /// ファイル最終更新日時。
            /// </summary>
            public DateTime? LastWriteTime { get; set; }

            /// <summary>
            /// 別ファイル最終更新日時。
            /// </summary>
            public DateTime? GlobalFileLastWriteTime { get; set; }

            /// <summary>
            /// エラーメッセージ。
            /// </summary>
            public string ErrorMessage { get; set; }
        }
        #endregion

        #region 定数
        /// <summary>
        /// 定数.
        /// </summary>
        public static class Const
        {
            /// <summary>MLファイルキャッシュができる最大数.</summary>
            public const int CacheMaxCount = 200;
        }
        #endregion
    }
}
