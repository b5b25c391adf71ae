// The rest of CheckAuthorizeLicense, brought from the left-out copy in 012 (012_TELRIVIAMLV5/src/Common/App/UI/Dialog/CheckAuthorizeLicense.xaml.cs):
// the trial that the dialog opened at start (by ManagerBase, no monitoring controller) offers, and the trial start its Next sets.
namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    public partial class CheckAuthorizeLicense
    {
        /// <summary>
        /// 試用可能かどうかを返す（アプリケーションの起動時の画面）
        /// </summary>
        private bool CanStartTrial()
        {
            // Trial is never offered for MLPresetPrint or for unlisted application types. For the
            // listed types it is offered unless the edition passed in is NotAllow.
            bool bCanTrial = false;
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                case EnumApplicationType.MLSort:
                case EnumApplicationType.MLConvert:
                case EnumApplicationType.MLPresetMaintenance:
                case EnumApplicationType.MLPrint:
                    if (m_eOperateEdition != EnumOperateEdition.NotAllow)
                    {
                        bCanTrial = true;
                    }
                    break;
                case EnumApplicationType.MLPresetPrint:
                    break;
                default:
                    break;
            }
            return bCanTrial;
        }

        /// <summary>
        /// 試用で起動する（試用を選べる画面だけ）
        /// </summary>
        private void StartTrial()
        {
            if (!CanTrial())
            {
                return;
            }
            // The trial flags are set before DialogResult. Setting DialogResult closes a modal
            // window, and the caller reads these flags afterwards.
            Manager.App.IsStartTrial = true;
            Manager.App.SetOperateEdition(EnumOperateEdition.Trial);
        }
    }
}
