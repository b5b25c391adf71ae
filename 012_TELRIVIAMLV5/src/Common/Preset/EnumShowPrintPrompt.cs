
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// Q1数字キー（直接印刷を実行するための機能キー）付き印刷呼出でレコードアクセスした際に、再印刷可否ダイアログを表示する条件
    /// </summary>
    public enum EnumShowPrintPrompt
    {
        /// <summary>
        /// 印字中のレイアウト変更時に再印刷確認ダイアログを表示する
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumShowPrintPrompt.OnSwitchedLayout")]
        OnSwitchedLayout,
        /// <summary>
        /// 再印刷確認ダイアログを表示しない
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumShowPrintPrompt.None")]
        None,
        /// <summary>
        /// 常に印刷ダイアログを表示する
        /// </summary>
        [DisplayStringAttribute(ResourceKey="EnumShowPrintPrompt.Always")]
        Always
    }
}
