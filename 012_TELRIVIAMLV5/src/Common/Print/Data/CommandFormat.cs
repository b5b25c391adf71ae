/*
 * Describes how one command value is formatted on output: its command strings, output type,
 * optional fixed length with alignment, zero padding and sign. Every setter stores the value and
 * raises PropertyChanged only when the new value differs from the current one. Clone copies every
 * setting and gives the copy a separate command array.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// コマンドフォーマットデータ
    /// </summary>
    public class CommandFormat : MLDataBase
    {
        #region プロパティ

        /// <summary>
        /// 変換時のコマンド
        /// </summary>
        public String[] Command
        {
            set 
            {
                // Arrays compare by reference here. Assigning a new array with equal contents
                // still notifies, while changing elements of the current array raises nothing.
                if (value != m_oCommand)
                {
                    m_oCommand = value;
                    NotifyPropertyChanged("Command");
                }
            }
            get { return m_oCommand; }
        }

        /// <summary>
        /// 出力時の種別
        /// </summary>
        public EnumParameterType Type
        {
            // Type starts as EnumParameterType.String through its field initializer, so setting
            // String on a new object raises no notification.
            set 
            {
                if (value != m_eType)
                {
                    m_eType = value;
                    NotifyPropertyChanged("Type");
                }
            }
            get { return m_eType; }
        }

        /// <summary>
        /// 固定長設定有無
        /// </summary>
        public bool IsFixedLength
        {
            set 
            {
                if (value != m_bIsFixedLength)
                {
                    m_bIsFixedLength = value;
                    NotifyPropertyChanged("IsFixedLength");
                }
            }
            get { return m_bIsFixedLength; }
        }

        /// <summary>
        /// 固定長（文字数）
        /// </summary>
        public int FixedLength
        {
            // FixedLength is stored as given; the setter does not check it against IsFixedLength
            // or any range.
            set 
            {
                if (value != m_nFixedLength)
                {
                    m_nFixedLength = value;
                    NotifyPropertyChanged("FixedLength");
                }
            }
            get { return m_nFixedLength; }
        }

        /// <summary>
        /// 揃え位置有無
        /// </summary>
        public bool IsAlignment
        {
            set 
            {
                if (value != m_bIsAlignment)
                {
                    m_bIsAlignment = value;
                    NotifyPropertyChanged("IsAlignment");
                }
            }
            get { return m_bIsAlignment; }
        }

        /// <summary>
        /// 揃え位置
        /// </summary>
        public EnumCommandAlignment Alignment
        {
            set 
            {
                // Alignment is kept even while IsAlignment is false; the two are stored
                // independently.
                if (value != m_eAlignment)
                {
                    m_eAlignment = value;
                    NotifyPropertyChanged("Alignment");
                }
            }
            get { return m_eAlignment; }
        }

        /// <summary>
        /// ゼロパディング有無
        /// </summary>
        public bool IsZeroPadding
        {
            set 
            {
                if (value != m_bIsZeroPadding)
                {
                    m_bIsZeroPadding = value;
                    NotifyPropertyChanged("IsZeroPadding");
                }
            }
            get { return m_bIsZeroPadding; }
        }

        /// <summary>
        /// 符号付く有無
        /// </summary>
        public bool IsSigned
        {
            set 
            {
                if (value != m_bIsSigned)
                {
                    m_bIsSigned = value;
                    NotifyPropertyChanged("IsSigned");
                }
            }
            get { return m_bIsSigned; }
        }

        #endregion

        #region パブリック

        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override object Clone()
        {
            // Values go through the public setters of the new object. A setting equal to the field
            // default, such as false or the String type, therefore raises nothing, while a
            // differing one raises PropertyChanged on the copy.
            CommandFormat item = new CommandFormat()
            {
                Type = this.Type,
                IsFixedLength = this.IsFixedLength,
                FixedLength = this.FixedLength,
                IsAlignment = this.IsAlignment,
                Alignment = this.Alignment,
                IsZeroPadding = this.IsZeroPadding,
                IsSigned = this.IsSigned,
            };

            // An element-by-element copy gives the clone its own array, so changing one entry in
            // either Command leaves the other untouched. For example, {"A","B"} becomes a new
            // {"A","B"}, while an empty or null source gives the copy a null Command.
            if ((this.Command != null) && (this.Command.Length > 0))
            {
                string[] oWork = new string[this.Command.Length];
                for (int nIndex = 0; nIndex < this.Command.Length; nIndex++)
                {
                    oWork[nIndex] = this.Command[nIndex];
                }

                item.Command = oWork;
            }
            else
            {
                item.Command = null;
            }
            return item;
        }
        #endregion

        #region メンバー

        /// <summary> 変換時のコマンド</summary>
        private String[] m_oCommand;
        /// <summary> 出力時の種別</summary>
        private EnumParameterType m_eType = EnumParameterType.String;
        /// <summary> 固定長設定有無</summary>
        private bool m_bIsFixedLength;
        /// <summary> 固定長（文字数）</summary>
        private int m_nFixedLength;
        /// <summary> 揃え位置有無</summary>
        private bool m_bIsAlignment;
        /// <summary> 揃え位置</summary>
        private EnumCommandAlignment m_eAlignment;
        /// <summary> ゼロパディング有無</summary>
        private bool m_bIsZeroPadding;
        /// <summary> 符号付く有無</summary>
        private bool m_bIsSigned;

        #endregion
    }
}
