/*
 * Shows a list of undo or redo steps in which pointing at one step selects every step from the top
 * down to it, and choosing it reports how many steps to apply. AddItems builds DevExpress list
 * items and stores each item's position in its Tag. The hover and key handlers read that position
 * to select a leading run of items and to update the guide label. Mouse-up and Enter raise
 * ItemSelected with the step count. UndoMode picks which guide text format is used, and the list's
 * mouse enter and leave handlers switch item focusability on and off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// UndoRedoListBox.xaml 的互動邏輯
    /// </summary>
    public partial class UndoRedoListBox : UserControl
    {
        #region Member Definition

        /// <summary>
        /// Picks the guide label format: lblGuideUndo.Text when true, lblGuideRedo.Text when false;
        /// it is read on load, on hover and on arrow keys.
        /// </summary>
        private bool m_bUndoMode = true;

        #endregion

        #region Event Definition

        /// <summary>
        /// Carries the number of steps chosen: an item's index plus one, so releasing the mouse on
        /// the third item gives a DoCount of 3.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs
        {
            private int m_nCount = 0;

            public ItemSelectedEventArgs(int nCount)
            {
                this.m_nCount = nCount;
            }

            public int DoCount
            {
                get { return this.m_nCount; }
            }
        }

        public delegate void ItemSelectedEventHandler(object sender, ItemSelectedEventArgs e);
        /// <summary>
        /// Raised on mouse-up over an item or on Enter; sender is the item on mouse-up and the list
        /// box on Enter.
        /// </summary>
        public event ItemSelectedEventHandler ItemSelected;

        #endregion

        #region Constructor

        public UndoRedoListBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public bool UndoMode
        {
            get { return this.m_bUndoMode; }
            set { this.m_bUndoMode = value; }
        }

        #endregion

        #region Public Methods

        public void ClearItems()
        {
            this.lstDo.Items.Clear();
        }

        /// <summary>
        /// Clearing first restarts the stored positions at 0; calling AddItems alone would continue
        /// numbering after the existing items.
        /// </summary>
        public void ResetItems(List<string> oList)
        {
            ClearItems();
            AddItems(oList);
        }

        /// <summary>
        /// Each string is appended in order. Tag holds the position returned by Add, for example 2
        /// when two items already exist, and the hover and click handlers turn it into a count.
        /// </summary>
        public void AddItems(List<string> oList)
        {
            foreach (string v in oList)
            {
                var list = new DevExpress.Xpf.Editors.ListBoxEditItem();
                list.MouseEnter += new MouseEventHandler(this.ListItem_MouseEnter);
                list.PreviewMouseDown += new MouseButtonEventHandler(this.ListItem_PreviewMouseDown);
                list.MouseUp += new MouseButtonEventHandler(this.ListItem_MouseUp);

                int index = lstDo.Items.Add(list);
                list.Tag = index;

                // DoItemContent shows its text through ToString and keeps the same index as the
                // Tag.
                list.Content = new DoItemContent(index, v);
            }
        }

        /// <summary>
        /// When the first entry is a list item, this replaces any selection with just that item and
        /// focuses it; otherwise focus goes to the list itself.
        /// </summary>
        public void SetKeyboardFocus()
        {
            if (this.lstDo.Items == null || this.lstDo.Items.Count < 1 || !(this.lstDo.Items[0] is DevExpress.Xpf.Editors.ListBoxEditItem))
            {
                this.lstDo.Focus();
                return;
            }

            var lstItem = this.lstDo.Items[0] as DevExpress.Xpf.Editors.ListBoxEditItem;
            this.lstDo.UnSelectAll();
            this.lstDo.SelectedItem = lstItem;
            lstItem.Focus();
        }

        #endregion

        #region Private Methods
        #endregion

        #region GridView Event Handlers

        /// <summary>
        /// The label starts as if one step were pointed at, or shows the "none" text when the list
        /// is empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.lstDo.Items.Count == 0)
            {
                this.lblGuide.Text = this.FindResource("lblGuideNone.Text").ToString();
                return;
            }

            if (this.UndoMode)
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideUndo.Text").ToString(), 1);
            }
            else
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideRedo.Text").ToString(), 1);
            }
        }

        /// <summary>
        /// Scrolls back to the first item so the control opens at the top the next time it is
        /// shown.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.lstDo.Items.Count > 0)
            {
                this.lstDo.ScrollIntoView(this.lstDo.Items[0]);
            }
        }
        /// <summary>
        /// Consuming the press stops the list from running its own click selection, which would
        /// replace the leading run that hover has selected.
        /// </summary>
        private void ListItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Selects items 0 through the hovered index and clears the rest. Hovering index 2 selects
        /// three items and formats the label with 3.
        /// </summary>
        private void ListItem_MouseEnter(object sender, MouseEventArgs e)
        {
            var lstItem = sender as DevExpress.Xpf.Editors.ListBoxEditItem;
            if (lstItem == null)
                return;

            int index = (int)lstItem.Tag;
            lstItem.Focus();

            int i = 0;

            foreach (DevExpress.Xpf.Editors.ListBoxEditItem item in this.lstDo.Items)
            {
                if (i <= index)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }

                i++;
            }

            if (this.UndoMode)
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideUndo.Text").ToString(), index + 1);
            }
            else
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideRedo.Text").ToString(), index + 1);
            }
        }

        /// <summary>
        /// The count is Tag + 1, so it matches the number of items that hover selected.
        /// </summary>
        private void ListItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var lstItem = sender as DevExpress.Xpf.Editors.ListBoxEditItem;
            if (lstItem == null)
                return;

            int nCount = (int)lstItem.Tag + 1;

            ItemSelectedEventHandler handler = this.ItemSelected;

            if (handler != null)
                handler(sender, new ItemSelectedEventArgs(nCount));
        }

        /// <summary>
        /// Items become focusable only while the pointer is over the list; MouseLeave reverses
        /// this.
        /// </summary>
        private void lstDo_MouseEnter(object sender, MouseEventArgs e)
        {
            foreach (DevExpress.Xpf.Editors.ListBoxEditItem item in this.lstDo.Items)
                item.Focusable = true;

            this.lstDo.Focus();
        }

        /// <summary>
        /// Leaving clears the selection, so a later Enter reports a count of 0 unless the keys or
        /// the pointer select items again.
        /// </summary>
        private void lstDo_MouseLeave(object sender, MouseEventArgs e)
        {
            foreach (DevExpress.Xpf.Editors.ListBoxEditItem lstItem in this.lstDo.Items)
            {
                lstItem.IsSelected = false;
                lstItem.Focusable = false;
            }

            this.lblGuide.Text = this.FindResource("lblGuideNone.Text").ToString();
        }

        /// <summary>
        /// Because the selection is always a leading run, the current index is the selected count
        /// minus one. With three selected, the index is 2; Down moves it to 3 and selects four
        /// items when at least four exist.
        /// </summary>
        private void lstDo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Enter)
                return;

            int index = -1;

            if (this.lstDo.SelectedItems.Count > 0)
            {
                index = this.lstDo.SelectedItems.Count - 1;
            }

            if (e.Key == Key.Enter)
            {
                ItemSelectedEventHandler handler = this.ItemSelected;

                if (handler != null)
                    handler(sender, new ItemSelectedEventArgs(index + 1));

                return;
            }

            // With zero or one item, Up and Down do nothing and are not marked handled.
            if (this.lstDo.Items.Count <= 1)
                return;

            // Up stops at 0, so at least the first item stays selected; with nothing selected, -1
            // also becomes 0.
            if (e.Key == Key.Up)
            {
                if (index <= 0)
                {
                    index = 0;
                }
                else
                {
                    index--;
                }
            }
            else if (e.Key == Key.Down)
            {
                // Down stops at the last item; from nothing selected it goes from -1 to 0.
                if (index >= this.lstDo.Items.Count - 1)
                {
                    index = this.lstDo.Items.Count - 1;
                }
                else
                {
                    index++;
                }
            }

            if (index < this.lstDo.Items.Count)
            {
                var lstItem = this.lstDo.Items[index] as DevExpress.Xpf.Editors.ListBoxEditItem;
                if (lstItem != null)
                    lstItem.Focus();
            }

            int i = 0;

            foreach (DevExpress.Xpf.Editors.ListBoxEditItem item in this.lstDo.Items)
            {
                if (i <= index)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }

                i++;
            }

            if (this.UndoMode)
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideUndo.Text").ToString(), index + 1);
            }
            else
            {
                this.lblGuide.Text = String.Format(this.FindResource("lblGuideRedo.Text").ToString(), index + 1);
            }

            // Marking the key handled keeps the list from moving its own selection after this code
            // has set it.
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// Content object for each item; DoIndex matches the item's Tag.
        /// </summary>
        public class DoItemContent
        {
            public DoItemContent(int iDoIndex, string sDisplayText)
            {
                this.DoIndex = iDoIndex;
                this.DisplayText = sDisplayText;
            }

            public int DoIndex { get; set; }
            public string DisplayText { get; set; }

            public override string ToString()
            {
                return this.DisplayText;
            }
        }
    }
}
