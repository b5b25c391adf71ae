namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>アプリケーション利用可能エディション(ライセンス認証用)</summary>
    public enum EnumSASEditionType
    {
        // Lite
        Lite = 1,

        // Standard
        Standard = 2,

        // Plus
        Plus = 3,

        // Enterprise
        Enterprise = 4,

        // Component
        Component = 5
    }
}
