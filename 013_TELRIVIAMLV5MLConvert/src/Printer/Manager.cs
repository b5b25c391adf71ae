/*
 * Printer manager whose IsInitialized becomes true only after the base Initialize succeeds. On
 * failure it returns false with the base class's error.
 */
namespace TELRIVIA.MLV5.MLConvert.Printer
{

    public class Manager : TELRIVIA.MLV5.Common.Printer.ManagerBase
    {
        public Manager()
            : base()
        {
            this.IsInitialized = false;
        }

        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError)) {
                return false;
            }

            this.IsInitialized = true;
            return true;
        }
    }
}
