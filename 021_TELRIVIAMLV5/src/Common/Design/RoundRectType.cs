/*
 * Rectangle corner and oval shapes; Square is 0 and Circle is 4.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum RoundRectType
	{
		Square,
		RoundRct,
		HorizontalOval,
		VerticalOval,
		Circle
	}
}
