namespace TELRIVIA.MLV5.MLDesign.App.UI.OptionPages
{
    /// <summary>
    /// Auto Save in Options (binds to Option.AutoSaveParam)
    /// </summary>
    public partial class AutoSave : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Constructer Method
        /// </summary>
        public AutoSave()
        {
            InitializeComponent();
        }
    }//class
}//namespace
