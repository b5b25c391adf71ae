using System;
using System.IO;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセット機能の管理クラスの基底
    ///   プリセット設定(登録したレイアウト・ソートファイルの一覧)を持ち、入力処理が呼ぶ
    ///   フィールド設定の取得と入力欄の更新を、各アプリケーションの管理クラスに任せる。
    /// </summary>
    public abstract class ManagerBase : CommonManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ManagerBase()
        {
            Manager.Preset = this;
        }

        /// <summary>プリセット設定ファイルのストリーム(開いている間、他のアプリケーションの書き込みを防ぐ)</summary>
        protected FileStream m_oPresetSettingsFileStream;

        /// <summary>プリセット設定</summary>
        public PresetSettings PresetSettings { get; protected set; }

        /// <summary>プリセット設定ファイルを開いているか</summary>
        public bool IsOpendedPresetSettings
        {
            get { return m_oPresetSettingsFileStream != null; }
        }

        /// <summary>
        /// プリセット設定ファイルを開いて読み込む(ファイルが無い時は空の設定)
        /// </summary>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }
            try
            {
                m_oPresetSettingsFileStream = PresetSettings.GetFileStream();
                PresetSettings = (m_oPresetSettingsFileStream != null) ? PresetSettings.Load(m_oPresetSettingsFileStream) : new PresetSettings();
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 画面要素を作成する
        /// </summary>
        public virtual void CreateUIElement()
        {
        }

        /// <summary>
        /// 指定したレイアウト(ソート)ファイルのフィールド設定を取得する
        /// </summary>
        public abstract FieldSettings GetFieldSettings(string sFilePath);

        /// <summary>
        /// 編集対象のMLファイルを切り替える
        /// </summary>
        public abstract void ChangeCurrentMLFile(string MLFilePath);

        /// <summary>
        /// 入力欄の値を更新する(他の項目から値が設定された時)
        /// </summary>
        public abstract void RefreshInputField(int RecordIndex, FieldInformation Field, Input.Data.Input InputItem);

        /// <summary>
        /// 入力欄の編集表示を更新する
        /// </summary>
        public abstract void RefreshInputEditField(int RecordIndex, FieldInformation Field, Input.Data.Input InputItem);
    }
}
