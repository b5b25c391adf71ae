/*
 * Describes a variable's character mapping. CharacterType selects which of three mapping objects
 * (Ascii, Code128 or Symbol) is in use. InputValues holds raw bytes that are kept only for Symbol
 * input spanning AI strings. Definition clears whatever does not belong to the selected type,
 * GetLength reports how many values the active mapping has, and Clone deep-copies all parts.
 * Setters notify only when the value changes.
 */
using System;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [Serializable]
    public class CharacterSettings : MLDataBase
    {
        /// <summary>
        /// 全角半角リスト
        /// </summary>
        private EnumCharacterType m_eCharacterType;
        /// <summary>
        /// Changing the type does not clear the other mapping objects by itself; call Definition
        /// afterwards.
        /// </summary>
        public EnumCharacterType CharacterType
        {
            get { return m_eCharacterType; }
            set
            {
                if (value != m_eCharacterType)
                {
                    m_eCharacterType = value;
                    NotifyPropertyChanged("CharacterType");
                }
            }
        }
        /// <summary>
        /// Ascii
        /// </summary>
        private CharacterAscii m_oCharacterAscii;
        public CharacterAscii CharacterAscii
        {
            get { return m_oCharacterAscii; }
            set
            {
                if (value != m_oCharacterAscii)
                {
                    m_oCharacterAscii = value;
                    NotifyPropertyChanged("CharacterAscii");
                }
            }
        }
        /// <summary>
        /// Code128
        /// </summary>
        private CharacterCode128 m_oCharacterCode128;
        public CharacterCode128 CharacterCode128
        {
            get { return m_oCharacterCode128; }
            set
            {
                if (value != m_oCharacterCode128)
                {
                    m_oCharacterCode128 = value;
                    NotifyPropertyChanged("CharacterCode128");
                }
            }
        }
        /// <summary>
        /// Symbol
        /// </summary>
        private CharacterSymbol m_oCharacterSymbol;
        public CharacterSymbol CharacterSymbol
        {
            get { return m_oCharacterSymbol; }
            set
            {
                if (value != m_oCharacterSymbol)
                {
                    m_oCharacterSymbol = value;
                    NotifyPropertyChanged("CharacterSymbol");
                }
            }
        }

        /// <summary>
        /// Input Values
        /// </summary>
        private byte[] m_oInputValues;
        /// <summary>
        /// Compared by reference: assigning the same array, or changing its bytes in place, raises
        /// no notification.
        /// </summary>
        public byte[] InputValues
        {
            get
            {
                return m_oInputValues;
            }
            set
            {
                if (value != m_oInputValues)
                {
                    m_oInputValues = value;
                    NotifyPropertyChanged("InputValues");
                }
            }
        }

        public override object Clone()
        {
            // The type is copied through its setter, which notifies only if it differs from the
            // enum default.
            CharacterSettings data = new CharacterSettings()
            {
                CharacterType = CharacterType
            };

            if (CharacterAscii != null)
            {
                data.CharacterAscii = CharacterAscii.Clone() as CharacterAscii;
            }
            else
            {
                data.CharacterAscii = null;
            }

            if (CharacterCode128 != null)
            {
                data.CharacterCode128 = CharacterCode128.Clone() as CharacterCode128;
            }
            else
            {
                data.CharacterCode128 = null;
            }

            if (CharacterSymbol != null)
            {
                data.CharacterSymbol = CharacterSymbol.Clone() as CharacterSymbol;
            }
            else
            {
                data.CharacterSymbol = null;
            }

            if (InputValues != null)
            {
                // Array.Clone copies the bytes into a new array, so the copy shares no data with
                // the source.
                data.InputValues = InputValues.Clone() as byte[];
            }
            else
            {
                data.InputValues = null;
            }
            return data;
        }

        /// <summary>
        /// マッピングリストを定義する
        /// </summary>
        public void Definition()
        {
            // A CharacterType value not matched below leaves every property unchanged.
            switch (CharacterType)
            {
                case EnumCharacterType.Ascii:
                    {
                        CharacterCode128 = null;
                        CharacterSymbol = null;
                        // 入力値
                        InputValues = null;
                        break;
                    }
                case EnumCharacterType.Code128:
                    {
                        CharacterAscii = null;
                        CharacterSymbol = null;
                        // 入力値
                        InputValues = null;
                        break;
                    }
                // CharacterSymbol must not be null in this case, because IsInput is read without a
                // check. InputValues is kept only when IsInput is true.
                case EnumCharacterType.Symbol:
                    {
                        CharacterAscii = null;
                        CharacterCode128 = null;
                        // AI文字列の跨った入力時場合のみ入力値を保持する
                        if (!CharacterSymbol.IsInput)
                        {
                            InputValues = null;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Values の個数を返す
        /// </summary>
        /// <returns></returns>
        public int GetLength()
        {
            // Returns 0 when the type is unmatched or the active object or its value array is
            // null.
            switch (CharacterType)
            {
                case EnumCharacterType.Ascii:
                    {
                        // Only the active mapping is counted; the other mappings are ignored even
                        // if they are still set.
                        if (CharacterAscii != null && CharacterAscii.Values != null) return CharacterAscii.Values.Length;
                        break;
                    }
                case EnumCharacterType.Code128:
                    {
                        if (CharacterCode128 != null && CharacterCode128.Values != null) return CharacterCode128.Values.Length;
                        break;
                    }
                // Example: with IsInput true and 12 bytes in InputValues, the result is 12
                // whatever CharacterSymbol.Values holds; with IsInput false it is
                // CharacterSymbol.Values.Length. Unlike Definition, this case checks
                // CharacterSymbol for null.
                case EnumCharacterType.Symbol:
                    {
                        if (CharacterSymbol != null)
                        {
                            // AI文字列の跨った入力時場合
                            if (CharacterSymbol.IsInput)
                            {
                                if (InputValues != null) return InputValues.Length;
                            }
                            else
                            {
                                if (CharacterSymbol.Values != null) return CharacterSymbol.Values.Length;
                            }
                        }
                        break;
                    }
            }
            return 0;
        }
    }
}
