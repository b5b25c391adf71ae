using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Shapes
{
    /// <summary>
    /// 配置エリア外に置く RFID(ICチップ書込み)オブジェクトのビューモデル(コマンドの OutCommandViewModel と同じ形)。
    /// </summary>
    public class OutRfidViewModel : ShapesViewModelBase
    {
        public OutRfidViewModel(Rfid oObjectData)
            : base(oObjectData)
        {
            // Every instance starts in edit mode.
            IsEditMode = true;
        }

        public Rfid MyData
        {
            get { return this.ObjectData as Rfid; }
        }
    }
}
