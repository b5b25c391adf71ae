/*
 * Exposes a triangle's data object to views, cast to Triangle, which yields null for other data
 * types.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	public class TriangleViewModelBase : ShapesViewModelBase {

		public TriangleViewModelBase(Data.Triangle oObjectData) : base(oObjectData) {}

		public TELRIVIA.MLV5.Common.Design.Data.Triangle MyData => this.ObjectData as TELRIVIA.MLV5.Common.Design.Data.Triangle;
	}
}
