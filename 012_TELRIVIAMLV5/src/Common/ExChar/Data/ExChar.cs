/*
 * Holds one external character as a number, a name and two byte grids: 16 arrays of 16 bytes and
 * 24 arrays of 24 bytes, which start zero-filled. Number starts at 1 and Name starts empty. Each
 * setter stores the value and calls the base's NotifyPropertyChanged only when the value differs
 * from the stored one. Clone builds a separate instance whose grid rows are copied rather than
 * shared.
 */
using System;

namespace TELRIVIA.MLV5.Common.ExChar.Data
{
    /// <summary>
    /// 외자 폰트 파일 정보
    /// </summary>
    [Serializable]
    public class ExChar : MLDataBase
    {
        #region Property

        /// <summary>
        /// 문자 번호
        /// </summary>
        public int Number
        {
            get
            {
                return m_nNumber;
            }
            set
            {
                // Because the new value is compared with the stored one first, assigning the
                // current number again raises no change notice.
                if (value != m_nNumber)
                {
                    m_nNumber = value;

                    NotifyPropertyChanged(nameof(Number));
                }
            }
        }

        /// <summary>
        /// 문자 이름
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                // For strings, != compares contents, so assigning an equal string held in a
                // different instance raises no notice.
                if (value != m_sName)
                {
                    m_sName = value;

                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// 16도트 폰트 데이터
        /// </summary>
        public byte[][] Dot16
        {
            get
            {
                return m_oDot16;
            }
            set
            {
                // For arrays, != compares references. A new array with identical bytes still
                // raises a notice, but writing bytes into the current array in place raises none.
                // Null can also be assigned.
                if (value != m_oDot16)
                {
                    m_oDot16 = value;

                    NotifyPropertyChanged(nameof(Dot16));
                }
            }
        }

        /// <summary>
        /// 24도트 폰트 데이터
        /// </summary>
        public byte[][] Dot24
        {
            get
            {
                return m_oDot24;
            }
            set
            {
                // The same reference comparison as Dot16 applies, so in-place edits to a row raise
                // no notice.
                if (value != m_oDot24)
                {
                    m_oDot24 = value;

                    NotifyPropertyChanged(nameof(Dot24));
                }
            }
        }

        #endregion

        #region Local Variable

        /// <summary>
        /// 문자 번호
        /// </summary>
        private int m_nNumber = 1;

        /// <summary>
        /// 문자 이름
        /// </summary>
        private string m_sName = string.Empty;

        /// <summary>
        /// 16도트 폰트 데이터
        /// </summary>
        private byte[][] m_oDot16 = new byte[][]
        {
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16],
            new byte[16]
        };

        /// <summary>
        /// 24도트 폰트 데이터
        /// </summary>
        private byte[][] m_oDot24 = new byte[][]
        {
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24],
            new byte[24]
        };

        #endregion

        #region Public

        /// <summary>
        /// 복사
        /// </summary>
        /// <returns>복사된 객체</returns>
        public override object Clone()
        {
            // Strings are immutable, so the copy can share the source's Name instance.
            ExChar extChar = new ExChar()
            {
                Number = this.Number,
                Name = this.Name
            };

            // ConvertAll keeps the source's row count and each row's length, whatever they are. A
            // null row stays null because of the ?. operator.
            if (this.Dot16 != null)
            {
                // Each row array is copied too, so writing a dot in the copy leaves the original as it is.
                extChar.Dot16 = Array.ConvertAll(this.Dot16, oRow => oRow?.Clone() as byte[]);
            }
            else
            {
                // The new instance starts with its own zero-filled grid, so null has to be set
                // explicitly for the copy to match a null source.
                extChar.Dot16 = null;
            }

            if (this.Dot24 != null)
            {
                // The 24-dot rows are copied in the same way as the 16-dot rows.
                extChar.Dot24 = Array.ConvertAll(this.Dot24, oRow => oRow?.Clone() as byte[]);
            }
            else
            {
                // As with Dot16, this replaces the default 24 by 24 grid, so a null source gives a
                // null copy.
                extChar.Dot24 = null;
            }

            return extChar;
        }

        #endregion
    }
}
