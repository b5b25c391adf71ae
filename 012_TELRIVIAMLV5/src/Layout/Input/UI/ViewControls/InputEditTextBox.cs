/*
 * A TextBox used as an in-place editor on a Canvas. Show places it over a rectangle, loads and
 * selects the text, focuses it and captures the mouse. Return, Escape and Tab mark the end of
 * editing and make it unfocusable. Losing keyboard focus calls Close, which trims the text to the
 * length limit, raises Input with the confirmed flag and the text, hides the box and releases the
 * mouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Layout.Input.UI.ViewControls
{
	/// <summary>
	/// 入力テキスト編集ボックスコントロール
	/// </summary>
	public class InputEditTextBox : TextBox
	{
		/// <summary>
		/// データ入力イベントハンドラ
		/// </summary>
		public event EventHandler<InputEditTextEventArgs> Input;

		/// <summary>
		/// Set by Show; until the first Show, Close does nothing.
		/// </summary>
		private bool m_bShow;
		/// <summary>
		/// Reset to true by each Show, and cleared only by Escape.
		/// </summary>
		private bool m_bConfirmed = true;
		private bool m_bIsEditEndKey;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public InputEditTextBox()
		{
			Focusable = true;

		}

		/// <summary>
		/// 編集終了キー判定
		/// </summary>
		public bool IsEditEndKey
		{
			get { return m_bIsEditEndKey; }
		}

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="sText"></param>
		/// <param name="oRect"></param>
		public void Show(string sText, Rect oRect)
		{
			// Resets the per-session flags so a previous cancel or end key does not carry over.
			m_bConfirmed = true;
			m_bIsEditEndKey = false;

			Text = sText;
			SelectAll();

			Canvas.SetLeft(this, oRect.Left);
			Canvas.SetTop(this, oRect.Top);
			// Minimum sizes make the box cover at least the target rectangle while still letting
			// it grow with its text.
			MinWidth = oRect.Width;
			MinHeight = oRect.Height;
			// The largest Z-index draws it above its siblings in the same panel.
			Panel.SetZIndex(this, int.MaxValue);

			Visibility = Visibility.Visible;
			Focusable = true;
			Focus();
			// The mouse stays captured until Close releases it.
			CaptureMouse();

			m_bShow = true;
		}

		/// <summary>
		/// 終了
		/// </summary>
		public void Close()
		{
			if (! m_bShow)
			{
				return;
			}

			// 文字数チェック (MAX 1024)
			string sResult;
			// Each pass removes one trailing character and validates again until the result is no
			// longer MaxLengthError; text two characters over the limit takes two passes.
			while (LibUI.ValidateString(this.Text, true, null, 1024, EnumValidateType.None, string.Empty, out sResult) == EnumValidateResult.MaxLengthError)
			{
				// 文字削除
				Text = Text.Remove(Text.Length - 1);
			}

			if (Input != null)
			{
				// Confirmed is false only when Escape ended the edit.
				Input(this, new InputEditTextEventArgs(m_bConfirmed, Text));
			}

			Visibility = Visibility.Hidden;
			ReleaseMouseCapture();
		}

		/// <summary>
		/// キー押下処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			switch (e.Key)
			{
				// Ctrl+Enter replaces the selection with a line break, keeping the text before and
				// after it. A plain Return ends the edit as confirmed.
				case Key.Return:
					// Ctrl+ENTERキー判定
					if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						// 選択文字位置を保管
						int tmp = SelectionStart + 1;

						//テキストを改行する前と後ろに分割
						StringBuilder sbBuf = new StringBuilder(Text.Substring(0, SelectionStart));

						//分割前のテキストに改行を挿入
						sbBuf.AppendLine();

						// 分割後のテキスト情報を取得し追加
						sbBuf.Append(Text.Substring(SelectionStart + SelectionLength));

						// テキストを更新
						Text = sbBuf.ToString();

						// 追加前のキャレット位置を更新
						SelectionStart = tmp;
					}
					else
					{
						// 編集終了キー
						m_bIsEditEndKey = true;
						Focusable = false;
					}
					break;

				case Key.Escape:
					// Escape ends the edit as cancelled.
					m_bIsEditEndKey = true;
					m_bConfirmed = false;
					Focusable = false;
					break;

				case Key.Tab:
					// Tab ends the edit as confirmed.
					m_bIsEditEndKey = true;
					Focusable = false;
					break;
			}
		}

		/// <summary>
		/// フォーカス消失処理
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnPreviewLostKeyboardFocus(e);

			// Every loss of keyboard focus ends the session through Close.
			Close();
		}
	}

	/// <summary>
	/// 入力テキスト編集イベント引数クラス
	/// </summary>
	public class InputEditTextEventArgs : EventArgs
	{
		/// <summary>
		/// The values are fixed at construction and exposed read-only.
		/// </summary>
		private bool m_bConfirmed;
		private string m_sText;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="bConfirmed">編集キャンセルフラグ(true:確定, false:キャンセル)</param>
		/// <param name="sText">入力テキスト</param>
		public InputEditTextEventArgs(bool bConfirmed, string sText)
		{
			this.m_bConfirmed = bConfirmed;
			this.m_sText = sText;
		}

		/// <summary>
		/// 編集キャンセルフラグ(true:確定, false:キャンセル)
		/// </summary>
		public bool Confirmed
		{
			get { return m_bConfirmed; }
		}

		/// <summary>
		/// 入力テキスト
		/// </summary>
		public string Text
		{
			get { return m_sText; }
		}
	}
}
