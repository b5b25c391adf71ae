namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 数字キー（テンキー）ウィンドウのビューモデルの基底
    /// </summary>
    public abstract class NumericKeyWindowViewModelBase : InfoWindowViewModelBase
    {
    }
}
