using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign.Design.Data;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// 複数オブジェクトの印字位置を指定するダイアログ。空の欄は「変更しない」(null)として返す。
    /// </summary>
    public partial class SetMultiPrintPosition : ThemedWindowBase
    {
        public static readonly DependencyProperty UnderlyingObjectItemsProperty = DependencyProperty.Register(
            "UnderlyingObjectItems", typeof(List<ComboBoxEditItem>), typeof(SetMultiPrintPosition), new PropertyMetadata(null));

        public SetMultiPrintPosition()
        {
            InitializeComponent();
        }

        /// <summary>基準オブジェクトの候補</summary>
        public List<ComboBoxEditItem> UnderlyingObjectItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(UnderlyingObjectItemsProperty); }
            set { SetValue(UnderlyingObjectItemsProperty, value); }
        }

        private PrintPositionData MyData
        {
            get { return DataContext as PrintPositionData; }
        }

        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            // The first item is the "unset" choice. The candidates after it are front-side
            // objects, by name, that can be the underlying object for the current selection.
            List<ComboBoxEditItem> oItems = new List<ComboBoxEditItem> { new ComboBoxEditItem { Tag = string.Empty, Content = GetString("UnderlyingObjectItems.Unset") } };
            List<DesignObject> oSelected = Manager.Design.SelectedObjects.Cast<DesignObject>().ToList();
            foreach (DesignObject oObject in MLDesign.Manager.File.MLFile.DesignSettings.FrontSettings.DesignObjects.GetCanSetAsUnderlyingObjects(oSelected))
            {
                oItems.Add(new ComboBoxEditItem { Tag = oObject.Name, Content = oObject.Name });
            }
            UnderlyingObjectItems = oItems;

            if (MyData == null) { return; }
            // A null field, meaning mixed values, is shown as empty text rather than zero, so OK
            // can tell "unchanged" from a real value.
            if (MyData.X != null) { spnPosX.DotValue = (int)MyData.X; } else { spnPosX.Text = string.Empty; }
            if (MyData.Y != null) { spnPosY.DotValue = (int)MyData.Y; } else { spnPosY.Text = string.Empty; }
            if (MyData.DistanceFromObject != null) { spnDistanceFromObject.DotValue = (int)MyData.DistanceFromObject; } else { spnDistanceFromObject.Text = string.Empty; }
            drpUnderlyingObject.EditValue = MyData.UnderlyingObject;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (MyData != null)
            {
                // Empty text maps back to null, which means unchanged; any other text takes
                // DotValue.
                MyData.X = string.IsNullOrEmpty(spnPosX.Text) ? (int?)null : spnPosX.DotValue;
                MyData.Y = string.IsNullOrEmpty(spnPosY.Text) ? (int?)null : spnPosY.DotValue;
                MyData.DistanceFromObject = string.IsNullOrEmpty(spnDistanceFromObject.Text) ? (int?)null : spnDistanceFromObject.DotValue;
                // An EditValue that is not a string becomes null.
                MyData.UnderlyingObject = drpUnderlyingObject.EditValue as string;
            }
            // OK closes with true even when there is no data.
            DialogResult = true;
        }
    }
}
