/*
 * Wraps Command data for shape views, with typed access and a file-data check subclasses may
 * override.
 */
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CommandViewModelBase : ShapesViewModelBase
    {
        public CommandViewModelBase(Command oObjectData)
            : base(oObjectData)
        {
        }

        /// <summary>
        /// Null when ObjectData is not a Command.
        /// </summary>
        public Command MyData { get { return ObjectData as Command; } }

        /// <summary>
        /// By default always passes, with an empty error.
        /// </summary>
        public virtual bool CheckFileData(out string sError)
        {
            sError = string.Empty;
            return true;
        }
    }
}
