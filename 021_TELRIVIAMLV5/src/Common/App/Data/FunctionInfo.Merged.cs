// The rest of FunctionInfo, brought from the left-out copy in 012 (012_TELRIVIAMLV5/src/Common/App/Data/FunctionInfo.cs):
// the member that SetCondition and SetExpression call and this copy lacks.
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.Data
{
    public partial class FunctionInfo
    {
        /// <summary>
        /// 関数の条件指定ダイアログを生成し、返します。
        /// </summary>
        /// <returns>関数の条件指定ダイアログ</returns>
        public ThemedWindowBase CreateSettingDialog()
        {
            // Each call builds a new dialog bound to this instance. Showing and closing it is left
            // to the caller.
            return new InputSetting.UI.Dialog.SetFunctionArgument(this);
        }
    }
}
