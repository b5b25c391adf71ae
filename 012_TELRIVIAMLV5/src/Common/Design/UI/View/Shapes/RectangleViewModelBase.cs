/*
 * Exposes the view model's object data as a Rectangle; MyData yields null when the data is of
 * another type.
 */
using System.Windows;
using TELRIVIA.MLV5.Common.Design.Data;


namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class RectangleViewModelBase : ShapesViewModelBase
    {
        public RectangleViewModelBase(Rectangle oObjectData) : base(oObjectData)
        {
        }

        public Rectangle MyData { get { return ObjectData as Rectangle; } }
    }
}
