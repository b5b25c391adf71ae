/*
 * Keeps a text editor's value within a byte limit, counted in the encoding supplied by an
 * IByteLengthLimit rather than in characters. CanRestrictByteLength is the shared test, and
 * RestrictByteLength and HandleEditValueChanging both call it before truncating or deciding to
 * truncate. PreviewCommandCanExecute and PreviewCommandExecute take over Paste, Undo and Redo for
 * a DevExpress TextEdit. Around each edit they set TextChangingTrigger on the limit object and
 * then put it back to Unspecified, and HandleEditValueChanging and CanNotifyInputFullLength read
 * that trigger to tell these edits from typing. Redo history lives in a caller-owned
 * LinkedList<string>, newest entry first.
 */
using DevExpress.Xpf.Editors;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// [ByteLengthLimit Class] AppCustomControlLibrary -> ByteLengthLimit.cs
    /// </summary>
    public static class ByteLengthLimit
    {
        /// <summary>
        /// 説明：Redoスタックのサイズ
        /// </summary>
        public static int MaxRedoStackCount
        {
            // PreviewCommandExecute uses this as the cap on the redo list. When the list already
            // holds 100 entries, the last (oldest) entry is removed before the new one is added at
            // the front.
            get { return 100; }
        }

        /// <summary>
        /// 説明：渡された文字列のバイト数を制限する必要があるかを判定する
        /// </summary>
        /// <param name="oByteLengthLimit"></param>
        /// <param name="sData"></param>
        /// <param name="nMaxLength"></param>
        /// <returns></returns>
        public static bool CanRestrictByteLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
        {
            // Returns true only when limiting is switched on, nMaxLength is at least 1, the text
            // is non-empty and its byte count in the configured encoding exceeds nMaxLength. Null,
            // empty and zero inputs all give false.
            if (oByteLengthLimit == null)
            {
                return false;
            }
            if (!oByteLengthLimit.IsByteLengthLimit)
            {
                return false;
            }
            if (nMaxLength < 1)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sData))
            {
                return false;
            }
            // A count equal to the limit is allowed. With a limit of 10, a 10-byte string gives
            // false, while six characters of two bytes each (12 bytes) give true.
            if (nMaxLength >= oByteLengthLimit.ByteEncoding.Encoding.GetByteCount(sData))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// When it returns false, sNewValue is an empty string, not the original text. Callers must
        /// check the return value before they use sNewValue.
        /// </summary>
        public static bool RestrictByteLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength, out string sNewValue)
        {
            sNewValue = string.Empty;
            if (!CanRestrictByteLength(oByteLengthLimit, sData, nMaxLength))
            {
                return false;
            }

            // The new value is whatever LeftB returns for the text and the byte limit. The
            // argument checks above have already passed at this point.
            sNewValue = oByteLengthLimit.ByteEncoding.LeftB(sData, nMaxLength);
            return true;
        }

        /// <summary>
        /// 説明：プレビュー状態でのコマンドの実行可、不可を決定する関数
        /// </summary>
        /// <param name="oCommand"></param>
        /// <param name="oByteLengthLimit"></param>
        /// <param name="oControl"></param>
        /// <param name="oRedoStack"></param>
        /// <param name="bCanExecute"></param>
        /// <returns></returns>
        public static bool PreviewCommandCanExecute(RoutedUICommand oCommand, IByteLengthLimit oByteLengthLimit, TextEdit oControl, LinkedList<string> oRedoStack, out bool bCanExecute)
        {
            bCanExecute = false;
            // The return value says whether this helper answered the query, and bCanExecute
            // carries the answer. False means the command is left to its default handling.
            if (oCommand == null || oByteLengthLimit == null || !oByteLengthLimit.IsByteLengthLimit || oControl == null || oControl.MaxLength < 1)
            {
                return false;
            }

            // Only Redo is decided here. It is enabled when the redo list exists and holds at
            // least one entry.
            if (oCommand.Name == "Redo")
            {
                if (oRedoStack != null && oRedoStack.Count > 0)
                {
                    bCanExecute = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 説明：Previewイベント。コマンドの実行
        /// </summary>
        /// <param name="oCommand"></param>
        /// <param name="oByteLengthLimit"></param>
        /// <param name="oControl"></param>
        /// <param name="oRedoStack"></param>
        /// <returns></returns>
        public static bool PreviewCommandExecute(RoutedUICommand oCommand, IByteLengthLimit oByteLengthLimit, TextEdit oControl, ref LinkedList<string> oRedoStack)
        {
            // This bounds the repeated Undo below to 100 steps.
            const int MaxUndoLoopCount = 100;

            // Returning false leaves the command to the control's own handling. That happens for a
            // missing argument, for limiting switched off, or for a MaxLength below 1.
            if (oCommand == null || oByteLengthLimit == null || !oByteLengthLimit.IsByteLengthLimit || oControl == null || oControl.MaxLength < 1)
            {
                return false;
            }

            if (oCommand.Name == "Paste")
            {
                # region 貼り付け
                // KeyPaste is set before pasting and reset afterward so that change handlers see
                // it during the paste. While it is set, HandleEditValueChanging returns false.
                oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.KeyPaste;
                oControl.Paste();
                oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Unspecified;
                return true;
                #endregion
            }
            else if (oCommand.Name == "Undo")
            {
                # region 戻す
                // A null EditValue is treated as empty so the before/after comparison below works.
                string sBeforeValue = oControl.EditValue as string;
                if (sBeforeValue == null)
                {
                    sBeforeValue = string.Empty;
                }
                // Undo is repeated until the text fits MaxLength bytes by LenB, or until 100 undos
                // have run. Example with MaxLength 10: if the first undo leaves 14 bytes and the
                // second leaves 8, the loop stops after two undos.
                for (int nCnt = 0; nCnt < MaxUndoLoopCount; nCnt++)
                {
                    oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.KeyUndo;
                    oControl.Undo();
                    oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Unspecified;
                    if (oByteLengthLimit.ByteEncoding.LenB(oControl.EditValue as string) <= oControl.MaxLength)
                    {
                        break;
                    }
                }
                string sAfterValue = oControl.EditValue as string;
                if (sAfterValue == null)
                {
                    sAfterValue = string.Empty;
                }
                // A redo entry is stored only if the text actually changed, so an undo that does
                // nothing adds no entry. The stored value is the text from before the undo, and
                // Redo later restores it in one step.
                if (sBeforeValue != sAfterValue)
                {
                    // oRedoStack is used here without a null check, so the caller must pass a list
                    // when handling Undo or Redo.
                    if (oRedoStack.Count >= MaxRedoStackCount)
                    {
                        oRedoStack.RemoveLast();
                    }
                    oRedoStack.AddFirst(sBeforeValue);
                }
                return true;
                #endregion
            }
            else if (oCommand.Name == "Redo")
            {
                # region やり直し。使用可状態にしておいて、任意の処理で制御
                // Redo takes the newest entry, assigns it as the whole EditValue under the KeyRedo
                // trigger and then removes it. An empty list still counts as handled.
                if (oRedoStack.Count > 0)
                {
                    oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.KeyRedo;
                    oControl.EditValue = oRedoStack.First();
                    oRedoStack.RemoveFirst();
                    oByteLengthLimit.TextChangingTrigger = EnumTextChangingTrigger.Unspecified;
                }
                return true;
                #endregion
            }
            // Any other command returns false so that default processing runs.
            return false;
        }

        /// <summary>
        /// 説明：入力値変更時に文字列のバイト数を制限するかを判定する
        /// </summary>
        /// <param name="oByteLengthLimit"></param>
        /// <param name="sData"></param>
        /// <param name="nMaxLength"></param>
        /// <returns></returns>
        public static bool HandleEditValueChanging(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
        {
            // Returns true only when the text is over the limit, no edit trigger is active and the
            // IME is off. Text being composed through the IME is therefore never signalled for
            // truncation here.
            if (!CanRestrictByteLength(oByteLengthLimit, sData, nMaxLength))
            {
                return false;
            }
            if (oByteLengthLimit.TextChangingTrigger != EnumTextChangingTrigger.Unspecified)
            {
                return false;
            }
            // This reads the thread's current InputMethod state, not a state tied to the control.
            if (System.Windows.Input.InputMethod.Current.ImeState == InputMethodState.On)
            {
                # region IMEが有効な場合は文字数を制限しない
                return false;
                #endregion
            }
            return true;
        }

        /// <summary>
        /// 説明：渡された文字列がMaxLength以上かを判定する
        /// </summary>
        /// <param name="oByteLengthLimit"></param>
        /// <param name="sData"></param>
        /// <param name="nMaxLength"></param>
        /// <returns></returns>
        public static bool IsFullLength(IByteLengthLimit oByteLengthLimit, string sData, int nMaxLength)
        {
            // In byte mode LenB gives the length, otherwise the character count does, and reaching
            // nMaxLength counts as full. Example: a limit of 3 with "abc" in character mode gives
            // true. Null or empty text counts as 0 and gives false.
            if (nMaxLength < 1)
            {
                return false;
            }
            int nLength = 0;
            if (!string.IsNullOrEmpty(sData))
            {
                if (oByteLengthLimit != null && oByteLengthLimit.IsByteLengthLimit)
                {
                    nLength = oByteLengthLimit.ByteEncoding.LenB(sData);
                }
                else
                {
                    nLength = sData.Length;
                }
            }
            if (nLength < nMaxLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Notification is allowed for typing (Unspecified), KeyPaste and any trigger not listed
        /// below. Cut, undo, redo, focus enter or leave and Caller changes suppress it, as do a
        /// null object and AllowNotifyFullLength being false.
        /// </summary>
        public static bool CanNotifyInputFullLength(IByteLengthLimit oByteLengthLimit)
        {
            if (oByteLengthLimit == null)
            {
                return false;
            }
            if (!oByteLengthLimit.AllowNotifyFullLength)
            {
                return false;
            }
            switch (oByteLengthLimit.TextChangingTrigger)
            {
                case EnumTextChangingTrigger.KeyCut:
                case EnumTextChangingTrigger.KeyUndo:
                case EnumTextChangingTrigger.KeyRedo:
                case EnumTextChangingTrigger.FocusEnter:
                case EnumTextChangingTrigger.FocusLeave:
                case EnumTextChangingTrigger.Caller:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// [ByteLengthLimit::Const Class]
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Holds the same value of 100 as MaxRedoStackCount and as the local MaxUndoLoopCount.
            /// </summary>
            public const int MaxRedoStackCount = 100;
            public const int MaxUndoLoopCount = 100;
        }
    }
}
