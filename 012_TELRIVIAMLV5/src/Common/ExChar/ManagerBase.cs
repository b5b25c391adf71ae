/*
 * Registers itself as the shared ExChar manager on construction and needs no other setup, so
 * initialization always succeeds.
 */
namespace TELRIVIA.MLV5.Common.ExChar
{
	public abstract class ManagerBase : CommonManagerBase
	{
		#region Construct destruct

        protected ManagerBase() : base(@"Common/ExChar/String.xaml")
		{
			Manager.ExChar = this;
		}

		#endregion

		#region Public Member
		public override bool Initialize(out string sError)
		{
			sError = string.Empty;

			return true;
		}
		#endregion
	}
}
