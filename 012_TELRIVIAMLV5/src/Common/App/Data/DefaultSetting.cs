/*
 * Holds default fonts: a name, size and optional type for the design screen's display casts, plus
 * a name and size for printing, input screens and issuing. The constructor assigns the initial
 * names and sizes through the property setters, while the design font type stays null. Each setter
 * stores and notifies only on a real change, using the protected static name properties as the
 * notification names, and the name setters also refuse null. Clone copies the private fields
 * directly instead of going through the setters.
 */
namespace TELRIVIA.MLV5.Common.App.Data
{
    public class DefaultSetting : MLDataBase
    {
        private string _designWindowsFontName;
        private double _designWindowsFontSize;
        private EnumDefaultWindowsFontType? _designWindowsFontType;
        private string _inputWindowsFontName;
        private double _inputWindowsFontSize;

        /// <summary>
        /// Because these assignments go through the setters, each one raises a notification during
        /// construction: the fields start as null and 0, so both names and both sizes of 9 count as
        /// changes.
        /// </summary>
        public DefaultSetting()
        {
            DesignWindowsFontName = "ＭＳ ゴシック";
            DesignWindowsFontSize = 9;
            InputWindowsFontName = "メイリオ";
            InputWindowsFontSize = 9;
        }

        /// <summary>
        ///     <para>設計画面の表示キャストのフォント名</para>
        /// </summary>
        public string DesignWindowsFontName
        {
            get => _designWindowsFontName;
            set
            {
                // A null name is silently ignored, so once set, a font name can be replaced but
                // never cleared back to null.
                if (_designWindowsFontName != value && value != null)
                {
                    _designWindowsFontName = value;
                    NotifyPropertyChanged(DesignWindowsFontNamePropertyName);
                }
            }
        }

        /// <summary>
        ///     <para>設計画面の表示キャストのフォントサイズ</para>
        /// </summary>
        public double DesignWindowsFontSize
        {
            get => _designWindowsFontSize;
            set
            {
                // Doubles compare exactly here, so 9 against 9.0 is no change, while NaN never
                // equals itself, so assigning NaN notifies every time.
                if (_designWindowsFontSize != value)
                {
                    _designWindowsFontSize = value;
                    NotifyPropertyChanged(DesignWindowsFontSizePropertyName);
                }
            }
        }

        /// <summary>
        ///     <para>設計画面の表示キャストのフォントの種別</para>
        /// </summary>
        public EnumDefaultWindowsFontType? DesignWindowsFontType
        {
            get => _designWindowsFontType;
            set
            {
                // Lifted nullable comparison: null against null counts as equal, and null against
                // any enum value counts as a change.
                if (_designWindowsFontType != value)
                {
                    _designWindowsFontType = value;
                    NotifyPropertyChanged(DesignWindowsFontTypePropertyName);
                }
            }
        }

        /// <summary>
        ///     <para>印字・入力画面・発行の既定のフォント名</para>
        /// </summary>
        public string InputWindowsFontName
        {
            get => _inputWindowsFontName;
            set
            {
                // Same rule as the design font name: a null value leaves the current name in place
                // and raises nothing.
                if (_inputWindowsFontName != value && value != null)
                {
                    _inputWindowsFontName = value;
                    NotifyPropertyChanged(InputWindowsFontNamePropertyName);
                }
            }
        }

        /// <summary>
        ///     <para>印字・入力画面・発行の既定のフォントサイズ</para>
        /// </summary>
        public double InputWindowsFontSize
        {
            get => _inputWindowsFontSize;
            set
            {
                if (_inputWindowsFontSize != value)
                {
                    _inputWindowsFontSize = value;
                    NotifyPropertyChanged(InputWindowsFontSizePropertyName);
                }
            }
        }

        #region PropertyName

        /// <summary>
        ///     DesignWindowsFontName プロパティの XAML プロパティ名。
        /// </summary>
        protected static string DesignWindowsFontNamePropertyName => "DesignWindowsFontName";

        /// <summary>
        ///     DesignWindowsFontSize プロパティの XAML プロパティ名。
        /// </summary>
        protected static string DesignWindowsFontSizePropertyName => "DesignWindowsFontSize";

        /// <summary>
        ///     DesignWindowsFontType プロパティの XAML プロパティ名。
        /// </summary>
        protected static string DesignWindowsFontTypePropertyName => "DesignWindowsFontType";

        /// <summary>
        ///     InputWindowsFontName プロパティの XAML プロパティ名。
        /// </summary>
        protected static string InputWindowsFontNamePropertyName => "InputWindowsFontName";

        /// <summary>
        ///     InputWindowsFontSize プロパティの XAML プロパティ名。
        /// </summary>
        protected static string InputWindowsFontSizePropertyName => "InputWindowsFontSize";

        #endregion

        /// <summary>
        /// Setting the fields in the initializer bypasses the null guard and raises no
        /// notifications for the copied values, though the constructor's own default assignments
        /// still notify on the new instance. This works because private fields of another instance
        /// of the same class are accessible here.
        /// </summary>
        public override object Clone()
        {
            return new DefaultSetting
            {
                _designWindowsFontName = _designWindowsFontName,
                _designWindowsFontSize = _designWindowsFontSize,
                _designWindowsFontType = _designWindowsFontType,
                _inputWindowsFontName = _inputWindowsFontName,
                _inputWindowsFontSize = _inputWindowsFontSize
            };
        }
    }
}
