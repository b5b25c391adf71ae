using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Input
{
    /// <summary>
    /// 入力項目（開いているレイアウト又はソートファイルの入力設定）管理クラス
    /// </summary>
    public class Manager : Common.Input.ManagerBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            this.IsInitialized = false;
        }

        /// <summary>
        /// 入力マネージャの初期処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>実行結果（true：成功　false：失敗）</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            this.IsInitialized = true;
            return true;
        }

        /// <summary>
        /// 入力設定を開いているファイルのものに更新します（ファイルを閉じている場合は null）。
        /// </summary>
        public void UpdateInputSettings()
        {
            this.InputSettings = MLPresetMaintenance.Manager.File.MLFile?.InputSettings;
            this.CreateInputValueNotifiedItems();
            this.NotifyingInputValueItems = new Stack<Common.Input.Data.InputData.NotifyingInfo>();
        }
    }
}
