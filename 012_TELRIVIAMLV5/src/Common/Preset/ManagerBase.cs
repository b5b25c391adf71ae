namespace TELRIVIA.MLV5.Common.Preset
{
    using System;
    using System.IO;

    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Preset.Data;
    using TELRIVIA.MLV5.Common.Preset.UI.View;

    /// <summary>
    /// プリセット機能（プリセット用設定ファイル、レイアウト/ソートファイル一覧）の操作を管理するクラスの基本実装を提供します。
    /// </summary>
    /// <remarks>
    /// 入力項目ビューはアプリケーションごとに異なるため、ビューの生成と入力項目の更新は派生クラスが実装します。
    /// </remarks>
    public abstract class ManagerBase : CommonManagerBase, IDisposable
    {
        #region フィールド

        /// <summary>レイアウトファイル一覧ビュー。</summary>
        protected MLFileListView m_oLayoutListView;

        /// <summary>ソートファイル一覧ビュー。</summary>
        protected MLFileListView m_oSortListView;

        /// <summary>
        /// 書き込み用に開いているプリセット用設定ファイルのストリーム。
        /// 読み取り専用で開くアプリケーション（プリセット印刷）では読込み後に閉じ、null になります。
        /// </summary>
        protected FileStream m_oPresetSettingsFileStream;

        /// <summary>
        /// プリセット用設定ファイルを新規に作成し、まだ保存していない場合に true。
        /// </summary>
        protected bool m_bIsPresetSettingsCreateNew;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ManagerBaseクラスのデフォルトのコンストラクタです。
        /// </summary>
        protected ManagerBase()
            : base("Common/Preset/String.xaml")
        {
            //Preset管理クラスのプロパティに設定
            Manager.Preset = this;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// プリセット用設定値を取得します。
        /// </summary>
        public PresetSettings PresetSettings { get; protected set; }

        /// <summary>
        /// プリセット用設定ファイルを書き込み用に開いているか否かを取得します。
        /// </summary>
        public bool IsOpendedPresetSettings
        {
            get { return (m_oPresetSettingsFileStream != null); }
        }

        /// <summary>
        /// レイアウトファイル一覧のビューモデルを取得します。
        /// </summary>
        public MLFileListViewModelBase LayoutListViewModel { get; protected set; }

        /// <summary>
        /// ソートファイル一覧のビューモデルを取得します。
        /// </summary>
        public MLFileListViewModelBase SortListViewModel { get; protected set; }

        /// <summary>
        /// レイアウトファイル一覧ビューを取得します。UI要素を作らない起動では null です。
        /// </summary>
        public MLFileListView LayoutListView
        {
            get { return m_oLayoutListView; }
            protected set { m_oLayoutListView = value; }
        }

        /// <summary>
        /// ソートファイル一覧ビューを取得します。UI要素を作らない起動では null です。
        /// </summary>
        public MLFileListView SortListView
        {
            get { return m_oSortListView; }
            protected set { m_oSortListView = value; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// プリセット用設定ファイルを開いて読み込みます。
        /// </summary>
        /// <param name="sError">エラーの場合、エラー内容が格納されます。</param>
        /// <returns>成功した場合に true。</returns>
        public override bool Initialize(out string sError)
        {
            sError = string.Empty;

            try
            {
                // IsCreateNew must be read before the stream is opened: opening for maintenance
                // creates the (empty) file.
                bool bIsCreateNew = Data.PresetSettings.IsCreateNew;
                FileStream oStream = Data.PresetSettings.GetFileStream();

                // An empty file (created earlier and never saved) is treated like a new one.
                if (oStream != null && oStream.Length == 0)
                {
                    bIsCreateNew = true;
                }

                PresetSettings = (bIsCreateNew || oStream == null)
                    ? new PresetSettings()
                    : Data.PresetSettings.Load(oStream);

                if (oStream != null && !oStream.CanWrite)
                {
                    // A read-only stream is of no further use; closing it lets the maintenance
                    // application open the file for writing.
                    oStream.Dispose();
                    oStream = null;
                }

                m_oPresetSettingsFileStream = oStream;
                m_bIsPresetSettingsCreateNew = bIsCreateNew;
                return true;
            }
            catch (Exception oException)
            {
                HandleException(oException, false);
                sError = oException.Message;
                return false;
            }
        }

        /// <summary>
        /// プリセット関連のUI要素を作成します。
        /// </summary>
        public abstract void CreateUIElement();

        /// <summary>
        /// 指定されたファイルパスからフィールド定義の情報を取得します。
        /// </summary>
        /// <param name="sFilePath">フィールド設定を取得するファイルのパス。</param>
        /// <returns>フィールド定義情報。</returns>
        public abstract FieldSettings GetFieldSettings(string sFilePath);

        /// <summary>
        /// 使用している ML定義ファイルを変更します。
        /// </summary>
        /// <param name="MLFilePath">ML定義ファイルのパス。</param>
        public abstract void ChangeCurrentMLFile(string MLFilePath);

        /// <summary>
        /// 指定レコードの入力項目の表示値を更新します。
        /// </summary>
        public abstract void RefreshInputField(int RecordIndex, FieldInformation Field, Input InputItem);

        /// <summary>
        /// 指定レコードの入力項目の編集値を更新します。
        /// </summary>
        public abstract void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input InputItem);

        /// <summary>
        /// 開いているプリセット用設定ファイルを閉じます。
        /// </summary>
        public virtual void Dispose()
        {
            if (m_oPresetSettingsFileStream != null)
            {
                m_oPresetSettingsFileStream.Dispose();
                m_oPresetSettingsFileStream = null;
            }
        }

        #endregion
    }
}
