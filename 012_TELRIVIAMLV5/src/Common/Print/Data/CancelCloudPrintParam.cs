/*
 * Carries the single choice of what a cloud print cancel request applies to, and raises a change
 * notification when it changes. Create returns a fresh instance holding the enum's default value.
 */
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// クラウド印刷のキャンセル要求パラメータ
    /// </summary>
    public class CancelCloudPrintParam : MLDataBase
    {
        #region メンバー

        /// <summary>キャンセル対象</summary>
        private EnumCancelTarget m_eCancelTarget;

        #endregion


        #region プロパティ

        /// <summary>
        /// キャンセル対象
        /// </summary>
        public EnumCancelTarget CancelTarget
        {
            get { return m_eCancelTarget; }
            set
            {
                // The notification fires only on a real change, so setting the same target twice
                // raises a single event.
                if (value != m_eCancelTarget)
                {
                    m_eCancelTarget = value;
                    NotifyPropertyChanged("CancelTarget");
                }
            }
        }

        #endregion


        #region パブリックメソッド

        public override object Clone()
        {
            // Clone assigns the field directly, so building the copy raises no PropertyChanged.
            return new CancelCloudPrintParam
            {
                m_eCancelTarget = this.m_eCancelTarget
            };
        }

        #endregion


        #region クラス操作メソッド

        /// <summary>
        /// データ作成
        /// </summary>
        public static CancelCloudPrintParam Create()
        {
            return new CancelCloudPrintParam();
        }

        #endregion
    }
}
