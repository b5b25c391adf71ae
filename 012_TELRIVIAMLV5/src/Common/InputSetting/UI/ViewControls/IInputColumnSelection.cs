/*
 * A single read-write boolean property makes up the whole contract.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    public interface IInputColumnSelection
    {
        /// <summary>
        /// ヘッダのマウス操作可否を取得・設定します。
        /// </summary>
        bool CanMouseOperation { get; set; }
    }
}
