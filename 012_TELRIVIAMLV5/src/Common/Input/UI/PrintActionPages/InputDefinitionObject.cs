/*
 * Pairs a display name with an identifier. ToString returns ObjectName, so controls that show the
 * object through ToString display its name.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Input.Data;
namespace TELRIVIA.MLV5.Common.Input.UI.PrintActionPages
{
    public class InputDefinitionObject
    {
        public string ObjectName { get; set; }
        public string ObjectID { get; set; }

        public override string ToString()
        {
            return ObjectName;
        }
    }
}
