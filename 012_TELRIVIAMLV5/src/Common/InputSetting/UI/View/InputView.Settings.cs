using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.View
{
    /// <summary>
    /// 入力画面の設定ビュー: 入力画面のマネージャ(MLDesign・MLSort の Input.Manager)が、ファイルを作成・開く・閉じたときや
    /// 元に戻す・やり直しで入力項目や表示設定を置き換えたときに設定する。ビューは開いているファイルの入力設定に従うので、
    /// 設定されるとその入力設定に合わせてコントロールとキャンバスを作り直す。
    /// </summary>
    public partial class InputView
    {
        /// <summary>表示設定（開いているファイルの表示設定）</summary>
        public DisplaySettings DisplaySettings
        {
            get
            {
                // Returns null when the view has no owner or the owner has no input settings.
                InputSettings oSettings = Owner == null ? null : Owner.GetInputSettings();
                return oSettings == null ? null : oSettings.DisplaySettings;
            }
            // The assigned value is never stored. Any assignment only calls Synchronize, so the
            // view keeps following the owner's input settings.
            set { this.Synchronize(); }
        }

        /// <summary>表示している入力項目</summary>
        public ArrayOfInputObject InputObjects
        {
            get { return m_oInputObjects; }
            // The assigned value is ignored here as well. m_oInputObjects only changes through
            // Synchronize.
            set { this.Synchronize(); }
        }
    }
}
