/*
 * Four move directions, valued Left 0, Up 1, Right 2, Down 3.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View
{
	public enum EnumMoveDirection
	{
		Left,
		Up,
		Right,
		Down
	}
}
