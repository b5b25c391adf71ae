/*
 * Shows a list of object tools, and the selected item decides the mouse click mode written to
 * Manager.InputSetting. Each list item maps to one EnumInputMouseClickMode. No selection, a
 * disabled item or an unknown item falls back to Select. ChangeSelect returns the list to the
 * Select item, and the constructor calls it so the list starts there. The Sort item is shown only
 * under MLSort.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ObjectBars
{
    /// <summary>
    /// ObjectBar.xaml 的互動邏輯
    /// </summary>
    public partial class ObjectBar : UserControl
    {

        #region 建構函式

        /// <summary>
        /// 建構者
        /// </summary>
        public ObjectBar()
        {
            InitializeComponent();

            if (Manager.App.ApplicationType == App.EnumApplicationType.MLSort)
            {
                this.lbiSort.Visibility = Visibility.Visible;
            }
            else
            {
                this.lbiSort.Visibility = Visibility.Collapsed;
            }

            // Called so the control starts with the Select item chosen.
            ChangeSelect();
        }

        #endregion // 建構函式

        #region 函式

        /// <summary>
        /// 切換選取目標
        /// </summary>
        public void ChangeSelect()
        {
            // Fills an empty selection first, so the Equals call below is never made on null.
            if (this.lstObjects.SelectedItem == null)
            {
                this.lstObjects.SelectedItem = this.lbiSelect;
            }

            // Any other selected item is replaced with Select, so after the call the selection is
            // always the Select item.
            if (this.lstObjects.SelectedItem.Equals(this.lbiSelect) == false)
            {
                this.lstObjects.SelectedItem = this.lbiSelect;
            }
        }

        #endregion // 函式

        #region 事件處理

        /// <summary>
        /// 選取更改後
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstObjects_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Before anything else, an empty selection resets the mode to Select.
            if (this.lstObjects.SelectedIndex < 0)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Select;
                return;
            }

            ListBoxEditItem oItem = this.lstObjects.SelectedItem as ListBoxEditItem;

            // A disabled item, or a selection that is not a ListBoxEditItem, falls back to Select
            // rather than its own mode.
            if (oItem == null || oItem.IsEnabled == false)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Select;
                return;
            }

            // Items are compared by reference to the named list entries. An item that matches none
            // of them leaves the current mode unchanged.
            if (oItem == this.lbiSelect)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Select;
                return;
            }
            else if (oItem == this.lbiString)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.InsertTextPaste;
                return;
            }
            else if (oItem == this.lbiImage)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Image;
                return;
            }
            else if (oItem == this.lbiButton)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Button;
                return;
            }
            else if (oItem == this.lbiLine)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Line;
                return;
            }
            else if (oItem == this.lbiTriangle)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Triangle;
                return;
            }
            else if (oItem == this.lbiRectangle)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Rectangle;
                return;
            }
            else if (oItem == this.lbiCircle)
            {
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Circle;
                return;
            }
            else if (oItem == this.lbiSort)
            {
                // Reached only under MLSort, since the constructor hides the Sort item otherwise.
                Manager.InputSetting.MouseClickMode = EnumInputMouseClickMode.Sort;
                return;
            }
        }

        #endregion // 事件處理

    }

}
