/*
 * Declares the edit ribbon command set, which adds nothing to MainCmdBase.
 */
namespace TELRIVIA.MLV5.MLPresetPrint.Windows.UI
{
	public class MainRibbonEditCmd : MainCmdBase
	{

	}
}
