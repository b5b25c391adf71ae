/*
 * Provides an in-place text editor laid over a Canvas. Show fills it with text, places it over a
 * given rectangle, selects the text, focuses it and captures the mouse. Enter, Escape or Tab end
 * editing by clearing Focusable, and Close runs whenever keyboard focus is lost. Close trims
 * over-long text, raises Input with the text and whether the edit was confirmed, then collapses
 * the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
	internal class DesignEditTextBox : TextBox
	{
		#region Definition

		/// <summary>
		/// False only after Escape; Show resets it to true so each session starts confirmed, and
		/// Close hands it to Input.
		/// </summary>
		private bool m_bConfirmed = true;
		/// <summary>
		/// Set by Show; Close does nothing until it is true, so losing focus before the first Show
		/// raises no Input.
		/// </summary>
		private bool m_bShow;
		private bool m_bIsEditEndKey;

		#endregion

		#region Constructors

		/// <summary>
		/// 既定のコンストラクタです。
		/// </summary>
		public DesignEditTextBox()
		{
			this.Focusable = true;
		}

		#endregion

		#region Properties

		public bool IsEditEndKey
		{
			get { return m_bIsEditEndKey; }
		}

		#endregion

		#region Events

		public event EventHandler<DesignEditTextEventArgs> Input;

		#endregion

		#region Methods

		/// <summary>
		/// 編集用テキストボックスを表示します。
		/// </summary>
		/// <param name="sText"></param>
		/// <param name="oRect"></param>
		public void Show(string sText, Rect oRect)
		{
			m_bConfirmed = true;

			this.Text = sText;
			this.SelectAll();

			// Position and MinWidth/MinHeight follow the rectangle, so the box covers it but can
			// grow with longer text; the maximum ZIndex keeps it above sibling elements.
			Canvas.SetLeft(this, oRect.Left );
			Canvas.SetTop(this, oRect.Top );
			this.MinWidth = oRect.Width ;
			this.MinHeight = oRect.Height;
			this.ContextMenu = null;
			Panel.SetZIndex(this, int.MaxValue);
			this.Visibility = Visibility.Visible;

			this.Focusable = true;
			this.Focus();
			this.CaptureMouse();

			m_bShow = true;
		}

		/// <summary>
		/// 編集用テキストボックスを閉じます。
		/// </summary>
		public void Close()
		{
			if (m_bShow)
			{
				string massage;
				// Removes one character from the end at a time until LibUI.ValidateString, given
				// 9999 as an argument, stops reporting MaxLengthError.
				while (LibUI.ValidateString(this.Text, true, null, 9999, EnumValidateType.None, string.Empty, out massage)
					== EnumValidateResult.MaxLengthError)
				{
					this.Text = this.Text.Remove(this.Text.Length - 1);
				}

				if (Input != null)
				{
					Input(this, new DesignEditTextEventArgs(m_bConfirmed, this.Text));
				}

				this.Visibility = Visibility.Collapsed;
				this.ReleaseMouseCapture();
			}
		}

		#endregion

		protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			switch (e.Key)
			{
				case System.Windows.Input.Key.Return:
					// Ctrl+Enter replaces the selection with a line break and moves the caret one
					// character past the old selection start; plain Enter ends editing.
					if (LibUI.HasModifierKeys(System.Windows.Input.ModifierKeys.Control))
					{
						int cursor = this.SelectionStart + 1;
						StringBuilder sb = new StringBuilder(this.Text.Substring(0, this.SelectionStart));
						sb.AppendLine();
						sb.Append(this.Text.Substring(this.SelectionStart + this.SelectionLength));

						this.Text = sb.ToString();
						this.SelectionStart = cursor;
					}
					else
					{
						m_bIsEditEndKey = true;
						this.Focusable = false;
					}
					break;

				case System.Windows.Input.Key.Escape:
					//テキストを元に戻して終了。
					m_bConfirmed = false;
					m_bIsEditEndKey = true;
					this.Focusable = false;
					break;

				case System.Windows.Input.Key.Tab:
					m_bIsEditEndKey = true;
					this.Focusable = false;
					break;
			}
		}

		protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			Close();
		}
	}
}
