namespace TELRIVIA.MLV5.Common.InputSetting.UI.DataPanels.Text
{
    /// <summary>
    /// The input limits SetBasic.xaml reads as its MaxLength resource: the object name and the text content.
    /// </summary>
    public class MaxLength
    {
        public int InputObjectName
        {
            get { return ManagerBase.Const.ObjectName.MaxLength; }
        }

        public int InputTextSerialContent
        {
            get { return Common.Input.Data.Text.Const.Text.InputMaxBytes; }
        }
    }
}
