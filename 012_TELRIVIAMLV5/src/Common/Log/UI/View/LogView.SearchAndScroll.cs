/*
 * Adds text search and scrolling to the log view. Both search methods read the search bar editor's
 * value, look for it in the log text box, and select the match. Because each result becomes the
 * text box selection and the next search starts from it, repeated calls step through matches. When
 * nothing lies past the cursor, the search wraps to the other end of the text. A warning box
 * appears only when the text holds no match at all.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Log.UI.View
{
    public partial class LogView : DockWindowView
    {
        #region ResourceKeys
        private class Const
        {
            public struct ResourceKeys
            {
                public struct MessageBoxText
                {
                    public const string W_SearchNotFound = "MessageBoxText.W_SearchNotFound";
                }
            }
        }
        #endregion
        #region Constuctor
        public LogView()
        {
            InitializeComponent();
        }
        #endregion
        #region Properties
        #region ViewModel
        /// <summary>
        /// Null whenever DataContext is missing or is not a LogViewModel.
        /// </summary>
        public LogViewModel ViewModel { get { return DataContext as LogViewModel; } }
        #endregion
        #endregion
        #region Methods
        #region MoveSeachFocus
        /// <summary>
        /// Moves the cursor to the search textbox
        /// </summary>
        public void MoveSeachFocus()
        {
            (BarItemSearch.Links[0] as BarEditItemLink).Editor.Focus();
        } 
        #endregion
        #region SearchPrev
        /// <summary>
        /// Search the string from cursor position to top
        /// </summary>
        public void SearchPrev()
        {
            var findText = Convert.ToString(BarItemSearch.EditValue);

            string srcText = this.txtLog.Text;
            int index = -1;
            // At position 0 there is nothing before the cursor, and SelectionStart - 1 would be
            // -1, so only the wrapping search below runs.
            if (this.txtLog.SelectionStart > 0)
            {
                // The backward search covers characters 0 to SelectionStart - 1, so a match must
                // end before the current selection starts. For example, in "abab" with the cursor
                // at 2, the search runs from index 1 and finds "ab" at 0.
                index = srcText.LastIndexOf(findText, this.txtLog.SelectionStart - 1);
            }
            if (index == -1)
            {
                // Wraps around by taking the last occurrence in the whole text.
                index = srcText.LastIndexOf(findText);
            }
            if (index != -1)
            {
                this.txtLog.Focus();
                this.txtLog.SelectionStart = index;
                this.txtLog.SelectionLength = findText.Length;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
            }
        }
        #endregion
        #region SearchNext
        /// <summary>
        /// Search the string from cursor position to bottom
        /// </summary>
        public void SearchNext()
        {
            var findText = Convert.ToString(BarItemSearch.EditValue);

            string srcText = this.txtLog.Text;
            int index = -1;
            // The search starts after the selected text, so a match that is already selected is
            // skipped. For example, a match at 10 of length 3 makes the search start at 13. With
            // the cursor at 0 and nothing selected, the whole-text search below covers the same
            // range.
            if (this.txtLog.SelectionStart > 0 || this.txtLog.SelectionLength > 0)
            {
                index = srcText.IndexOf(findText, this.txtLog.SelectionStart + this.txtLog.SelectionLength);
            }
            if (index == -1)
            {
                index = srcText.IndexOf(findText);
            }
            if (index != -1)
            {
                this.txtLog.Focus();
                this.txtLog.SelectionStart = index;
                this.txtLog.SelectionLength = findText.Length;
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_SearchNotFound));
            }
        }
        #endregion
        #region ScrollToBottom
        /// <summary>
        /// Scroll to bottom
        /// </summary>
        public void ScrollToBottom()
        {
            // Scrolls only when a log view model with a log collection is bound.
            if (ViewModel == null) return;
            if (ViewModel.Logs != null)
            {
                sclLog.ScrollToBottom();
            }
        }
        #endregion
        #endregion
        #region Events
        #region Click BarItem
        #region Click BarItemSearch
        private void BarItemSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            // Records the search editor as the application's last focused element; the value is
            // null if the sender is not a ButtonEdit.
            Manager.App.LastFocusedElement = sender as ButtonEdit;
        }
        #endregion
        #endregion
        #endregion
    }
}
