using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.File.UI.InfoPages
{
    /// <summary>
    ///     Reference location
    /// </summary>
    public partial class ReferPath : LingualUserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ReferPath" /> class.
        /// </summary>
        public ReferPath()
        {
            // The two radio buttons share their parent grid's implicit group, so choosing one
            // clears the other.
            InitializeComponent();
        }
    }
}
