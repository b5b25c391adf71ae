using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// 체크박스 베이스
    /// </summary>
    /// <remarks>
    /// 바인딩 갱신은 ToggleButtonBase 그대로, 모양은 CheckBox 의 스타일을 쓴다.
    /// </remarks>
    public class CheckBoxBase : ToggleButtonBase
    {
        static CheckBoxBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBoxBase), new FrameworkPropertyMetadata(typeof(CheckBox)));
        }
    }
}
