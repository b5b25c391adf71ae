namespace TELRIVIA.MLV5.Common.Design.UI.View
{
    /// <summary>
    /// Direction of move
    /// </summary>
    public enum EnumMoveDirection
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Up
        /// </summary>
        Up,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Down
        /// </summary>
        Down
    }
}
