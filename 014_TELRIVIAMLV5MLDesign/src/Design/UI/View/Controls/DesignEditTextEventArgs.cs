/*
 * Carries the result of an in-place text edit: the final text and whether it was confirmed, which
 * DesignEditTextBox reports as false after Escape.
 */
using System;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.View.Controls
{
	internal class DesignEditTextEventArgs : EventArgs
	{
		#region Fields

		private bool m_bConfirmed;
		private string m_sText;

		#endregion

		#region Constructors

		/// <summary>
		/// 既定のコンストラクタです。
		/// </summary>
		public DesignEditTextEventArgs(bool bConfirmed, string sText)
		{
			m_bConfirmed = bConfirmed;
			m_sText = sText;
		}

		#endregion

		#region Properties

		public bool Confirmed
		{
			get { return m_bConfirmed; }
		}

		public string Text
		{
			get { return m_sText; }
		}

		#endregion
	}
}
