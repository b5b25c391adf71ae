namespace TELRIVIA.MLV5.Common.NumericKey.UI.View
{
    /// <summary>
    /// 数値キーパッドで処理を走らせる場合の実装インターフェース
    /// </summary>
    public interface INumericKeyInputAction<T>
    {
        /// <summary>
        /// 文字列式を処理する
        /// </summary>
        /// <param name="oNumericKeyInputData"></param>
        /// <returns>処理結果（true):成功、false(false):失敗</returns>
        bool ProcessInput(T oNumericKeyInputData);
    }
}
