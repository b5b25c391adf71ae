/*
 * Printer manager that adds only the initialized flag. It reports itself initialized only after
 * the base initialize succeeds, and the base's error text is passed through.
 */
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLPresetPrint.Printer
{
    public class Manager : ManagerBase
    {
        public Manager()
        {
            this.IsInitialized = false;
        }

        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            this.IsInitialized = true;
            return true;
        }
    }
}
