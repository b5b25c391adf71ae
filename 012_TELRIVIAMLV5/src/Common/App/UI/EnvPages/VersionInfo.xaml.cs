/*
 * Builds a plain-text version report for a text box: the product version on the first line, then
 * one "Name :version" line for each component in the application's component list whose
 * edition-support flag is true. The constructor only loads the XAML, so the text stays empty until
 * GetVersionInfoText is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.App.UI.EnvPages
{
    public partial class VersionInfo : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region Constructor

        public VersionInfo()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Method

        public void GetVersionInfoText()
        {
            StringBuilder strVesionInfoBuilder = new StringBuilder();

            strVesionInfoBuilder.AppendLine(Manager.App.ProductVersion);

            IEnumerable<Common.App.Data.ComponentInfo> enableComponentList = Manager.App.ComponentList.Where((oElement) =>
            {
                return oElement.IsSupportEdition.Equals(true);
            });

            foreach (var component in enableComponentList)
            {
                // There is no space before the colon, so a component named Viewer with version 5.0
                // gives the line "Viewer :5.0".
                strVesionInfoBuilder.AppendFormat("{0} :{1}", component.Name, component.GetVersion());
                strVesionInfoBuilder.AppendLine();
            }

            txtVersionInfo.Text = strVesionInfoBuilder.ToString();
        }

        #endregion Method
    }
}
