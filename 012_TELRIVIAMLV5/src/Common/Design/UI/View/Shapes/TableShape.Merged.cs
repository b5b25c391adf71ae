// The rest of TableShape, brought from the left-out copy in 021 (021_TELRIVIAMLV5/src/Common/Design/UI/View/Shapes/TableShape.xaml.cs):
// the constructor that GetPrintUIElement and DesignViewModelBase call and this copy lacks.
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public partial class TableShape
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TableShape(TableViewModelBase oTableViewModel, DesignViewModelBase oViewModel)
            : base(EnumShapeType.Table, oTableViewModel, oViewModel, AreaShapeBase.EnumEffectType.None)
        {

            // InitializeComponent runs under a lock shared by all instances, so two threads
            // creating tables never load the XAML at the same time.
            lock (m_oLockObject)
            {
                this.InitializeComponent();  // XAMLをロードし、要素ツリ－のルートを生成する
            }

            m_oDeviceType = oViewModel.Settings.DeviceType;

            m_bReverse = false;
            m_oViewModel = oViewModel;
            this.CanDropVariable = false;
            this.CanMoveX = true;
            this.CanRotate = true;

            // A missing line colour defaults to black and a missing background colour to
            // transparent, so Show and the property change handlers below can always dereference
            // both settings.
            if (oTableViewModel.MyData.LineColor == null)
            {
                oTableViewModel.MyData.LineColor = new ObjectColorSettings(Colors.Black);
            }
            if (oTableViewModel.MyData.BackGroundColor == null)
            {
                oTableViewModel.MyData.BackGroundColor = new ObjectColorSettings(Colors.Transparent);
            }

            this.Show();
        }
    }
}
