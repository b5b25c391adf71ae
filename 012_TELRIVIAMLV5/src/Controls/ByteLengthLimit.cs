/*
 * Provides helpers for DevExpress text editors that limit text by its encoded byte count rather
 * than its character count, plus a helper for copying a binding. ExplicitBindingUpdate builds a
 * one-time binding that mirrors an existing binding, so the source value can be read and compared
 * with the target. ByteLengthLimit works through an IByteLengthLimit, which supplies the on/off
 * flag, the encoding and a TextChangingTrigger. The command methods set that trigger around Paste,
 * Undo and Redo and reset it to None afterwards, and HandleEditValueChanging and
 * CanNotifyInputFullLength read it to leave those changes alone. Undo repeats until the text fits
 * and saves the earlier text on a caller-owned redo list capped at 100 entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows.Input;

using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5.Controls
{
    public static class ExplicitBindingUpdate
    {
        /// <summary>
        /// Source, RelativeSource and ElementName are copied only when set, so defaults stay in
        /// place for the others. Path and converter settings are copied, and Mode becomes OneTime
        /// so the value is read once and never written back. The argument must not be null.
        /// </summary>
        public static System.Windows.Data.Binding CreateSourceValueBinding(System.Windows.Data.BindingExpression oTargetBindingExpression)
        {
            System.Windows.Data.Binding oSourceBinding = new System.Windows.Data.Binding();
            if (oTargetBindingExpression.ParentBinding.Source != null)
            {
                oSourceBinding.Source = oTargetBindingExpression.ParentBinding.Source;
            }

            if (oTargetBindingExpression.ParentBinding.RelativeSource != null)
            {
                oSourceBinding.RelativeSource = oTargetBindingExpression.ParentBinding.RelativeSource;
            }

            if (!string.IsNullOrEmpty(oTargetBindingExpression.ParentBinding.ElementName))
            {
                oSourceBinding.ElementName = oTargetBindingExpression.ParentBinding.ElementName;
            }

            oSourceBinding.Path					= oTargetBindingExpression.ParentBinding.Path;
            oSourceBinding.Mode					= System.Windows.Data.BindingMode.OneTime;
            oSourceBinding.Converter			= oTargetBindingExpression.ParentBinding.Converter;
            oSourceBinding.ConverterCulture		= oTargetBindingExpression.ParentBinding.ConverterCulture;
            oSourceBinding.ConverterParameter	= oTargetBindingExpression.ParentBinding.ConverterParameter;

            return oSourceBinding;
        }

        /// <summary>
        /// Returns true only when the values differ. Both null gives false; ("a", "a") gives false;
        /// (null, "a") gives true. The comparison uses the target value's Equals.
        /// </summary>
        public static bool CanUpdate<T>(T oTargetValue, T oSourceValue)
        {
            if ((oTargetValue == null) && (oSourceValue == null))
            {
                return false;
            }
            else if ((oTargetValue != null) && (oSourceValue != null) && oTargetValue.Equals(oSourceValue))
            {
                return false;
            }
            return true;
        }
    }
	/// <summary>
	/// テキストボックスの文字列バイト数制限に関する処理を実装するヘルパクラスです。
	/// </summary>
	public static class ByteLengthLimit
	{
		private class Const
		{
			/// <summary>
			/// Cap on saved redo entries; at this count the oldest entry is dropped.
			/// </summary>
			public const int MaxRedoStackCount = 100;
			/// <summary>
			/// Cap on how many Undo steps one Undo command may take while seeking text that fits.
			/// </summary>
			public const int MaxUndoLoopCount = 100;
		}

		#region プロパティ

		/// <summary>
		/// Redo用スタックの最大数が取得できます。
		/// </summary>
		public static int MaxRedoStackCount
		{
			get { return Const.MaxRedoStackCount; }
		}
		#endregion

		#region メソッド

		/// <summary>
		/// 文字列バイト数制限を行うことができるか返します。
		/// </summary>
		public static bool CanRestrictByteLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
		{
			// Restriction applies only when limiting is on, the maximum is at least 1, the text is
			// non-empty and its encoded byte count exceeds the maximum. Six bytes against a
			// maximum of 5 gives true; against 6 it gives false.
			if (oByteLengthLimit == null || oByteLengthLimit.IsByteLengthLimit == false || nMaxLength < 1)
			{
				return false;
			}

			if (string.IsNullOrEmpty(sData))
			{
				return false;
			}

			if (nMaxLength >= oByteLengthLimit.ByteEncoding.Encoding.GetByteCount(sData))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 文字列バイト数制限を行います。
		/// </summary>
		public static bool RestrictByteLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength, out string sNewValue)
		{
			// Empty on every false return, so the out value is always defined.
			sNewValue = string.Empty;

			if (CanRestrictByteLength(oByteLengthLimit, sData, nMaxLength) == false)
			{
				return false;
			}

			sNewValue = oByteLengthLimit.ByteEncoding.LeftB(sData, nMaxLength);

			return true;
		}
		#endregion

		#region Redo用メソッド

		/// <summary>
		/// Redo用イベントハンドラがExecuteメソッドを呼び出すことができるか返します。
		/// </summary>
		public static bool PreviewCommandCanExecute(System.Windows.Input.RoutedUICommand oCommand,
                                                    IByteLengthLimit oByteLengthLimit,
				                                    DevExpress.Xpf.Editors.TextEdit oControl,
				                                    LinkedList<string> oRedoStack, out bool bCanExecute)
		{
			// The return value says whether this helper handled the command, and bCanExecute says
			// whether the command is enabled. Only Redo is handled, and it is enabled when saved
			// text exists; otherwise false leaves the decision to the caller.
			bCanExecute = false;

			// 入力チェック
			if (oCommand == null || oByteLengthLimit == null || oByteLengthLimit.IsByteLengthLimit == false ||
				oControl == null || oControl.MaxLength < 1)
			{
				return false;
			}

			if (oCommand.Name == "Redo")
			{
				if (oRedoStack != null && oRedoStack.Count > 0)
				{
					// Redoデータがある場合は実行可能とする
					bCanExecute = true;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Redo用イベントハンドラがExecuteメソッドを呼び出す際の処理を行います。
		/// </summary>
		public static bool PreviewCommandExecute(System.Windows.Input.RoutedUICommand oCommand,
                                                 IByteLengthLimit oByteLengthLimit,
				                                 DevExpress.Xpf.Editors.TextEdit oControl,
            ref LinkedList<string> oRedoStack)
		{
			// 入力チェック
			if (oCommand == null || oByteLengthLimit == null || oByteLengthLimit.IsByteLengthLimit == false || 
				oControl == null || oControl.MaxLength < 1)
			{
				return false;
			}

			if (oCommand.Name == "Paste")
			{
				// 文字列バイト数制限を行う
				oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Paste;
				oControl.Paste();
				oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.None;

				return true;
			}
			else if (oCommand.Name == "Undo")
			{
				// Undo前の文字列を保持する
				string sBefore = oControl.EditValue as string;
				if (sBefore == null)
				{
					sBefore = string.Empty;
				}
				
				// 文字列バイト数制限を行う
				for (int i = 0; i < Const.MaxUndoLoopCount; i++)
				{
					oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Undo;
					oControl.Undo();
					oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.None;

					if (oByteLengthLimit.ByteEncoding.LenB(oControl.EditValue as string) <= oControl.MaxLength)
					{
						break;
					}
				}

				// Undo後の文字列を取得する
				string sAfter = oControl.EditValue as string;
				if (sAfter == null)
				{
					sAfter = string.Empty;
				}

				// Undo前後の文字列に差異あり場合はRedo用スタックに追加する
				if (sBefore != sAfter)
				{
					if (oRedoStack.Count >= Const.MaxRedoStackCount)
					{
						oRedoStack.RemoveLast();
					}
					oRedoStack.AddFirst(sBefore);
				}

				return true;
			}
			else if (oCommand.Name == "Redo")
			{
				if (oRedoStack.Count > 0)
				{
					// 文字列バイト数制限を行う
					oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Redo;
					// Redo restores the most recent saved text directly, not through the control's
					// own Redo.
					oControl.EditValue = oRedoStack.First<string>();
					oRedoStack.RemoveFirst();
					oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.None;
				}

				return true;
			}

			// Commands other than Paste, Undo and Redo are not handled.
			return false;
		}
		#endregion

		#region イベントハンドラ用メソッド

		/// <summary>
		/// DevExpressテキストボックスのEditValueChangingのイベントハンドラがメソッドを呼び出すことができるか返します。
		/// </summary>
		public static bool HandleEditValueChanging(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
		{
			// 文字列バイト数制限を行うことができるか返す
			if (CanRestrictByteLength(oByteLengthLimit, sData, nMaxLength) == false)
			{
				return false;
			}

			// Returns false while a Paste, Undo or other trigger is in progress.
			if (oByteLengthLimit.TextChangingTrigger != EnumTextChangingTrigger.None)
			{
				return false;
			}

			// Returns false while the input method is on.
			if (InputMethod.Current.ImeState == InputMethodState.On)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region 入力最大文字チェック関連

		/// <summary>
		/// 最大入力文字数まで入力されているかチェックします。
		/// </summary>
		public static bool IsFullLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
		{
			// 入力チェック
			if( nMaxLength < 1 )
			{
				return false;
			}

			// Counts bytes when limiting is on and characters otherwise; null or empty counts as
			// 0. The text is full when the count reaches the maximum. A maximum below 1 always
			// returns false.
			int InputLength = 0;
			if( string.IsNullOrEmpty(sData) == false )
			{
				if (oByteLengthLimit != null && oByteLengthLimit.IsByteLengthLimit == true)
				{
					InputLength = oByteLengthLimit.ByteEncoding.LenB(sData);
				}
				else
				{
					InputLength = sData.Length;
				}
			}

			if (InputLength < nMaxLength)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定されたコントロールが最大文字数入力通知を行うことができるかどうかを返します。
		/// </summary>
		public static bool CanNotifyInputFullLength(IByteLengthLimit oByteLengthLimit)
		{
			if (oByteLengthLimit == null) { return false; }
			if (oByteLengthLimit.AllowNotifyFullLength == false) { return false; }

			// Changes made by trimming, undo, redo, list input, or setting initial or automatic
			// values never produce the full-length notice.
			switch( oByteLengthLimit.TextChangingTrigger )
			{
			  case EnumTextChangingTrigger.LengthTrim:
			  case EnumTextChangingTrigger.Undo:
			  case EnumTextChangingTrigger.Redo:
			  case EnumTextChangingTrigger.ListInput:
			  case EnumTextChangingTrigger.SetInitialValue:
			  case EnumTextChangingTrigger.SetAutoValue:
				return false;
			}

			return true;
		}
		#endregion
	}
}
