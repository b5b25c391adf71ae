/*
 * Application manager for the converter, built on the shared ManagerBase. The constructor sets the
 * application type and takes Name from that enum value's display string. Initialize only forwards
 * to the base initialization and reports its result and error text.
 */
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    class Manager : TELRIVIA.MLV5.Common.App.ManagerBase
    {
        #region [Constructor]

        public Manager()
        {
            this.ApplicationType = EnumApplicationType.XmlBinaryConvert;
            this.Name = DisplayStringAttributeApp
                .GetEnumDisplayString(typeof(EnumApplicationType), this.ApplicationType);
        }

        #endregion

        #region [ManagerBase]

        public override bool Initialize(out string sError)
        {
            sError = string.Empty;
            if (!base.Initialize(out sError))
            {
                return false;
            }
            return true;
        }

        #endregion
    }
}
