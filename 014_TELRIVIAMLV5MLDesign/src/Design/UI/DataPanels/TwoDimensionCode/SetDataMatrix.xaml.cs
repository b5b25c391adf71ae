using System;
using System.Windows;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.Data.Base;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.DataPanels.TwoDimensionCode
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// データパネル: データマトリクス(と GS1 データマトリクス)の詳細。指定値を表示し、指定ダイアログで変えた値をアンドゥ付きで設定する。
    /// </summary>
    public partial class SetDataMatrix : PanelContentBase
    {
        private readonly Panel m_oParentPanel;

        public SetDataMatrix(Panel oParentPanel)
        {
            InitializeComponent();
            m_oParentPanel = oParentPanel;
            // The data is fixed at construction. MyData is null when it is not a TwoDimensionCode.
            DataContext = oParentPanel.Data;
        }

        private Common.Design.Data.TwoDimensionCode MyData
        {
            get { return DataContext as Common.Design.Data.TwoDimensionCode; }
        }

        public override void OnDataPropertyChanged(string sPropertyName)
        {
            ShowCellSize();
        }

        private void ShowCellSize()
        {
            BaseDataMatrixSettings oSettings = MyData?.TwoDimensionCodeSettings as BaseDataMatrixSettings;
            // The label is blank unless the settings are data matrix settings; otherwise it reads,
            // for example, "12 x 12".
            lblCellSize.Text = oSettings == null ? string.Empty : string.Format("{0} x {1}", oSettings.CellSizeH, oSettings.CellSizeV);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ShowCellSize();
        }

        private void btnSpecify_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BaseDataMatrixSettings oSettings = MyData?.TwoDimensionCodeSettings as BaseDataMatrixSettings;
                if (oSettings == null) { return; }
                // UpdatingData comes before the dialog. UpdatedData follows only when the dialog
                // returns OK.
                m_oParentPanel.UpdatingData();
                // The settings are passed by ref, so the reference that comes back is the one
                // assigned.
                if (Manager.Design.SetDataMatrixSpecify(MyData.TwoDimensionCodeType.ToString(), this, ref oSettings) == EnumResult.OK)
                {
                    MyData.TwoDimensionCodeSettings = oSettings;
                    m_oParentPanel.UpdatedData();
                    ShowCellSize();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
