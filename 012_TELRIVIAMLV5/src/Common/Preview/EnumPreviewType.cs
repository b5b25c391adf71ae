/*
 * Lists preview kinds, real-time, manual and print history, each shown through a resource-keyed
 * display string; RealTime is 0 and so the default value.
 */
namespace TELRIVIA.MLV5.Common.Preview
{
    public enum EnumPreviewType
    {
        /// <summary>リアルタイムプレビュー</summary>
        [DisplayStringAttribute(ResourceKey="EnumPreviewType.RealTime")]
        RealTime,
        /// <summary>マニュアルプレビュー</summary>
        [DisplayStringAttribute(ResourceKey="EnumPreviewType.Manual")]
        Manual,
        /// <summary>印刷履歴プレビュー</summary>
        [DisplayStringAttribute(ResourceKey="EnumPreviewType.History")]
        History
    }
}
