/*
 * Exposes the view model's ObjectData cast to Circle as MyData, giving null for other types.
 */
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CircleViewModelBase : ShapesViewModelBase
    {
        public CircleViewModelBase(Data.Circle oObjectData) : base(oObjectData)
		{
        }

		public Data.Circle MyData
		{
			get
			{
				return (ObjectData as Data.Circle);
			}
		}
    }
}
