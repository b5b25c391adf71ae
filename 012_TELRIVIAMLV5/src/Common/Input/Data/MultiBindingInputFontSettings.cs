using System;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 複数の入力オブジェクトのフォント設定をまとめて編集するための設定
    /// The font shown and edited in the font dialog for one or several input objects. A value the
    /// selected objects do not share is null (0 for weight and stretch); the callers write back
    /// only the values that are set.
    /// </summary>
    [Serializable]
    public class MultiBindingInputFontSettings : MLDataBase
    {
        /// <summary>
        /// Null means the selected objects do not share this value. The callers write back only
        /// values that are not null.
        /// </summary>
        private string m_sFontName = null;
        private string m_sFontNameCulture = null;
        /// <summary>
        /// FontStyle is not nullable, so it cannot show a mixed value; it starts at Normal.
        /// </summary>
        private FontStyle m_oFontStyle = FontStyles.Normal;
        /// <summary>
        /// 0 stands for "not shared". It lies outside the OpenType weight and width ranges, so it
        /// is never a real value.
        /// </summary>
        private int m_nWeight = 0;
        private int m_nStretch = 0;
        private string m_sWin32FamilyName = null;
        private string m_sWin32FamilyNameCulture = null;
        /// <summary>
        /// A null size means the selected objects have different sizes.
        /// </summary>
        private double? m_nFontSize = null;
        /// <summary>
        /// For each flag, null means mixed, and true or false is the value all selected objects
        /// share.
        /// </summary>
        private bool? m_bIsBold = null;
        private bool? m_bIsItalic = null;
        private bool? m_bIsUnderLine = null;
        private bool? m_bIsStrikethrough = null;
        private bool? m_bIsVertical = null;

        /// <summary>フォント名 (選択した項目で異なる場合は null)</summary>
        public string FontName
        {
            get { return this.m_sFontName; }
            set
            {
                // Strings are compared by value, so setting an equal string raises nothing.
                if (value != this.m_sFontName)
                {
                    this.m_sFontName = value;
                    this.NotifyPropertyChanged("FontName");
                }
            }
        }

        /// <summary>フォント名 言語情報</summary>
        public string FontNameCulture
        {
            get { return this.m_sFontNameCulture; }
            set
            {
                if (value != this.m_sFontNameCulture)
                {
                    this.m_sFontNameCulture = value;
                    this.NotifyPropertyChanged("FontNameCulture");
                }
            }
        }

        /// <summary>スタイル</summary>
        public FontStyle FontStyle
        {
            get { return this.m_oFontStyle; }
            set
            {
                if (value != this.m_oFontStyle)
                {
                    this.m_oFontStyle = value;
                    this.NotifyPropertyChanged("FontStyle");
                }
            }
        }

        /// <summary>太さ (OpenType の値、異なる場合は 0)</summary>
        public int Weight
        {
            get { return this.m_nWeight; }
            set
            {
                if (value != this.m_nWeight)
                {
                    this.m_nWeight = value;
                    this.NotifyPropertyChanged("Weight");
                }
            }
        }

        /// <summary>幅 (OpenType の値、異なる場合は 0)</summary>
        public int Stretch
        {
            get { return this.m_nStretch; }
            set
            {
                if (value != this.m_nStretch)
                {
                    this.m_nStretch = value;
                    this.NotifyPropertyChanged("Stretch");
                }
            }
        }

        /// <summary>Win32 フォント名</summary>
        public string Win32FamilyName
        {
            get { return this.m_sWin32FamilyName; }
            set
            {
                if (value != this.m_sWin32FamilyName)
                {
                    this.m_sWin32FamilyName = value;
                    this.NotifyPropertyChanged("Win32FamilyName");
                }
            }
        }

        /// <summary>Win32 フォント名 言語情報</summary>
        public string Win32FamilyNameCulture
        {
            get { return this.m_sWin32FamilyNameCulture; }
            set
            {
                if (value != this.m_sWin32FamilyNameCulture)
                {
                    this.m_sWin32FamilyNameCulture = value;
                    this.NotifyPropertyChanged("Win32FamilyNameCulture");
                }
            }
        }

        /// <summary>文字サイズ</summary>
        public double? FontSize
        {
            get { return this.m_nFontSize; }
            set
            {
                // Nullable values compare as lifted: null equals null, and null differs from any
                // value, so switching to or from mixed raises a notice.
                if (value != this.m_nFontSize)
                {
                    this.m_nFontSize = value;
                    this.NotifyPropertyChanged("FontSize");
                }
            }
        }

        /// <summary>太字</summary>
        public bool? IsBold
        {
            get { return this.m_bIsBold; }
            set
            {
                if (value != this.m_bIsBold)
                {
                    this.m_bIsBold = value;
                    this.NotifyPropertyChanged("IsBold");
                }
            }
        }

        /// <summary>斜体</summary>
        public bool? IsItalic
        {
            get { return this.m_bIsItalic; }
            set
            {
                if (value != this.m_bIsItalic)
                {
                    this.m_bIsItalic = value;
                    this.NotifyPropertyChanged("IsItalic");
                }
            }
        }

        /// <summary>下線</summary>
        public bool? IsUnderLine
        {
            get { return this.m_bIsUnderLine; }
            set
            {
                if (value != this.m_bIsUnderLine)
                {
                    this.m_bIsUnderLine = value;
                    this.NotifyPropertyChanged("IsUnderLine");
                }
            }
        }

        /// <summary>取り消し線</summary>
        public bool? IsStrikethrough
        {
            get { return this.m_bIsStrikethrough; }
            set
            {
                if (value != this.m_bIsStrikethrough)
                {
                    this.m_bIsStrikethrough = value;
                    this.NotifyPropertyChanged("IsStrikethrough");
                }
            }
        }

        /// <summary>縦書き</summary>
        public bool? IsVertical
        {
            get { return this.m_bIsVertical; }
            set
            {
                if (value != this.m_bIsVertical)
                {
                    this.m_bIsVertical = value;
                    this.NotifyPropertyChanged("IsVertical");
                }
            }
        }

        /// <summary>複製</summary>
        public override object Clone()
        {
            // Every field is a value type, a nullable value or a string, so the copy shares
            // nothing mutable with the source. A new field must be added here as well. The copy
            // has no listeners, so the notices raised by these setters reach nobody.
            return new MultiBindingInputFontSettings()
            {
                FontName = this.FontName,
                FontNameCulture = this.FontNameCulture,
                FontStyle = this.FontStyle,
                Weight = this.Weight,
                Stretch = this.Stretch,
                Win32FamilyName = this.Win32FamilyName,
                Win32FamilyNameCulture = this.Win32FamilyNameCulture,
                FontSize = this.FontSize,
                IsBold = this.IsBold,
                IsItalic = this.IsItalic,
                IsUnderLine = this.IsUnderLine,
                IsStrikethrough = this.IsStrikethrough,
                IsVertical = this.IsVertical,
            };
        }
    }
}
