/*
 * WPF binding converters for this program. UnitConverterGDI and UnitConverter move a coordinate
 * between dots, millimetres and inches using a density, and differ only in which Design.Library
 * call turns mm into dots. DoubleToPoint wraps a number in a Point, MultiBooleanToBoolean combines
 * several bools into one, AddUnit adds and strips a unit suffix, and EnumMatchToBooleanConverter
 * maps an enum value to a checked flag. The unit converters take a ConvertParam as the binding's
 * ConverterParameter. It sets the source unit, the display unit, the density, the display format
 * and two rounding precisions. Convert goes from BaseUnit to Unit and ConvertBack goes the other
 * way; both end in System.Convert.ChangeType to fit the binding's target type.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.Common.Converters
{
    // GDI 좌표계(mm, dot) 컨버터
    public class UnitConverterGDI : IValueConverter
    {
        /// <summary>
        /// Settings object read through the parameter argument. Any other type, including the
        /// ConvertParam nested in UnitConverter, fails the as-cast, and Convert or ConvertBack then
        /// returns 0.
        /// </summary>
        public class ConvertParam
        {
            #region 속성
            // 원래 값의 단위
            private EnumCoordinateUnit m_eBaseUnit = EnumCoordinateUnit.Dot;
            /// <summary>
            /// Only Dot and Mm are handled as source units; any other BaseUnit skips conversion and
            /// yields 0.
            /// </summary>
            public EnumCoordinateUnit BaseUnit
            { get { return this.m_eBaseUnit; } set { this.m_eBaseUnit = value; } }

            // 결과 값의 단위
            private EnumCoordinateUnit m_eUnit;
            /// <summary>
            /// Left unset, it holds the enum's zero value. When it equals BaseUnit, or is not
            /// listed under that BaseUnit, the value passes through unchanged.
            /// </summary>
            public EnumCoordinateUnit Unit
            { get { return this.m_eUnit; } set { this.m_eUnit = value; } }

            // 기준 density
            private double m_nDensity = 8.0d;
            /// <summary>
            /// Passed to every Design.Library dot conversion. The constructor replaces the 8.0 with
            /// Manager.Design.DotDensity when a design manager exists.
            /// </summary>
            public double Density
            { get { return this.m_nDensity; } set { this.m_nDensity = value; } }

            // 포맷
            private string m_sFormat = "{0:##0.####}";
            /// <summary>
            /// Applied to mm and inch results. With the default, 1.25 shows as "1.25", 3.0 as "3"
            /// and 0 as "0": "##0" keeps one integer digit and "####" drops trailing zeros.
            /// </summary>
            public string StringFormat
            { get { return this.m_sFormat; } set { this.m_sFormat = value; } }

            // 반올림 자릿수 (Convert시)
            private int m_iConvertRoundDigit = 4;
            /// <summary>
            /// Decimal places kept, rounding half away from zero. Used for Convert results and for
            /// ConvertBack's inch-to-mm path; the default of 4 matches the four # of the default
            /// format.
            /// </summary>
            public int ConvertRoundDigit
            { get { return this.m_iConvertRoundDigit; } set { this.m_iConvertRoundDigit = value; } }

            // 반올림 자릿수 (Convert 역순)
            private int m_iConvertbackRoundDigit;
            /// <summary>
            /// Defaults to 0, so ConvertBack's inch-to-dot result and its dot-to-mm text come out
            /// as whole numbers.
            /// </summary>
            public int ConvertbackRoundDigit
            { get { return this.m_iConvertbackRoundDigit; } set { this.m_iConvertbackRoundDigit = value; } }
            #endregion

            /// <summary>
            /// The density is copied once, at construction; a later change to DotDensity does not
            /// reach an existing ConvertParam.
            /// </summary>
            public ConvertParam()
            {
                if (Manager.Design != null)
                {
                    m_nDensity = Manager.Design.DotDensity;
                }
            }
        }

        #region IValueConverter Members
        /// <summary>
        /// The result starts as a boxed int 0. That 0 is returned for a null or empty value, a
        /// missing or wrong parameter, or an unhandled BaseUnit, and ChangeType turns it into the
        /// target type, e.g. "0" for a string target.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 디폴트를 0으로 설정
            object oRetValue = 0;

            // 보정되는 값이 인자로 string이 넘어올 경우..
            if (value is string && LibString.IsEmpty(value.ToString()))
            {
                // Clearing the value here sends empty text to the 0 default instead of into the
                // parsing below.
                value = null;
            }

            // convert하기
            ConvertParam convertParam = parameter as UnitConverterGDI.ConvertParam;
            if (convertParam != null && value != null)
            {
                switch (convertParam.BaseUnit)
                {
                    // Dot -> ??
                    case EnumCoordinateUnit.Dot:
                        {
                            switch (convertParam.Unit)
                            {
                                // Dot -> Mm
                                case EnumCoordinateUnit.Mm:
                                    // The dot count is first rounded to a whole number (see
                                    // ConvertDotToMm), then shown as formatted mm text.
                                    oRetValue = this.ConvertDotToMm(value, convertParam.Density, convertParam.ConvertRoundDigit, convertParam.StringFormat);
                                    break;
                                // Dot -> Inch
                                case EnumCoordinateUnit.Inch:
                                    int iValue = 0;
                                    // Only whole-number text parses here. "12.5" fails
                                    // int.TryParse and converts as 0 dots, whereas the mm path
                                    // rounds it.
                                    int.TryParse(value.ToString(), out iValue);
                                    // Example with the defaults: an inch result of 0.123456 rounds
                                    // to 0.1235 and formats as "0.1235".
                                    double nInch = (double)Math.Round(Design.Library.DotToInch(convertParam.Density, iValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                    oRetValue = string.Format(convertParam.StringFormat, nInch);
                                    break;
                                default:
                                    // Same unit on both sides, or an unlisted one: the original
                                    // value goes on to ChangeType as it came in.
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;

                    // Mm -> ??
                    case EnumCoordinateUnit.Mm:
                        {
                            switch (convertParam.Unit)
                            {
                                // Mm -> Inch
                                case EnumCoordinateUnit.Inch:
                                    double nDValue = 0.0d;
                                    // Unparseable text leaves nDValue at 0, so the output is "0".
                                    double.TryParse(value.ToString(), out nDValue);
                                    double nInch = (double)Math.Round(Design.Library.MmToInch(nDValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                    oRetValue = string.Format(convertParam.StringFormat, nInch);
                                    break;

                                // Mm -> Dot
                                case EnumCoordinateUnit.Dot:
                                    // Returns whatever Design.Library.MmToDotGDI gives, neither
                                    // rounded here nor passed through StringFormat.
                                    oRetValue = this.ConvertMmToDot(value, convertParam.Density);
                                    break;

                                default:
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;
                }
            }

            // ChangeType uses the current culture, not the culture argument. It throws when the
            // result cannot become targetType, e.g. formatted text "1.25" for an int target.
            return System.Convert.ChangeType(oRetValue, targetType);
        }

        /// <summary>
        /// Mirrors Convert with the same ConvertParam. The incoming value is in Unit and the result
        /// is in BaseUnit, so each case calls the inverse of its Convert counterpart.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 디폴트를 0으로 설정
            object oRetValue = 0;

            // 보정되는 값이 인자로 string이 넘어올 경우..
            if (value is string && LibString.IsEmpty(value.ToString()))
            {
                value = null;
            }

            // convert하기
            ConvertParam convertParam = parameter as UnitConverterGDI.ConvertParam;
            if (convertParam != null && value != null)
            {
                switch (convertParam.BaseUnit)
                {
                    // Dot -> ??
                    case EnumCoordinateUnit.Dot:
                        {
                            switch (convertParam.Unit)
                            {
                                // Dot -> Mm
                                case EnumCoordinateUnit.Mm:
                                    // Millimetres go back to dots here without
                                    // ConvertbackRoundDigit or StringFormat.
                                    oRetValue = this.ConvertMmToDot(value, convertParam.Density);
                                    break;
                                // Dot -> Inch
                                case EnumCoordinateUnit.Inch:
                                    double nDValue = 0.0d;
                                    double.TryParse(value.ToString(), out nDValue);
                                    // Math.Round keeps ConvertbackRoundDigit decimals and the int
                                    // cast then truncates any fraction left. With the default 0,
                                    // an InchToDot result of 24.5 becomes 25.
                                    oRetValue = (int)System.Math.Round((double)Design.Library.InchToDot(convertParam.Density, nDValue), convertParam.ConvertbackRoundDigit, MidpointRounding.AwayFromZero);
                                    break;
                                default:
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;

                    // Mm -> ??
                    case EnumCoordinateUnit.Mm:
                        {
                            switch (convertParam.Unit)
                            {
                                // Mm -> Inch
                                case EnumCoordinateUnit.Inch:
                                    double nDValue = 0.0d;
                                    double.TryParse(value.ToString(), out nDValue);
                                    // Precision here comes from ConvertRoundDigit, not
                                    // ConvertbackRoundDigit, so the mm text keeps up to four
                                    // decimals by default.
                                    double nMm = (double)Math.Round(Design.Library.InchToMm((double)nDValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                    oRetValue = string.Format(convertParam.StringFormat, nMm);
                                    break;

                                // Mm -> Dot
                                case EnumCoordinateUnit.Dot:
                                    // Dots become mm rounded to ConvertbackRoundDigit places,
                                    // which means whole mm by default, and formatted by
                                    // StringFormat.
                                    oRetValue = this.ConvertDotToMm(value, convertParam.Density, convertParam.ConvertbackRoundDigit, convertParam.StringFormat);
                                    break;

                                default:
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;
                }
            }

            // For a numeric source property, this parses the formatted text back under the current
            // culture, e.g. "12" to 12.0 for a double target.
            return System.Convert.ChangeType(oRetValue, targetType);
        }
        #endregion
        #region Inner Method

        /// <summary>
        /// Dots are treated as a whole number. The text is parsed as decimal and rounded with
        /// decimal.Round's default round-half-to-even rule before DotToMm. For example, "12.6"
        /// gives 13 dots, "12.5" gives 12 and "13.5" gives 14.
        /// </summary>
        private object ConvertDotToMm(object oValue, double nDensity, int iRoundDigit, string sFormat)
        {
            decimal nValue = 0;
            // Unparseable text leaves 0, which still converts as 0 dots.
            decimal.TryParse(oValue.ToString(), out nValue);
            nValue = decimal.Round(nValue);
            int iConvertValue;
            object oRetValue = 0;

            // Fails only when the rounded value is outside int range. The method then returns a
            // boxed int 0 instead of formatted text.
            if (int.TryParse(nValue.ToString(), out iConvertValue))
            {
                double nMm = (double)Math.Round(Design.Library.DotToMm(nDensity, iConvertValue), iRoundDigit, MidpointRounding.AwayFromZero);
                oRetValue = string.Format(sFormat, nMm);
            }

            return oRetValue;
        }

        /// <summary>
        /// Parses mm as a double, using 0 when the text is unparseable. The dot count is returned
        /// unrounded, and the callers leave its final type to ChangeType.
        /// </summary>
        private object ConvertMmToDot(object oValue, double nDensity)
        {
            double nValue = 0.0d;
            double.TryParse(oValue.ToString(), out nValue);
            return Design.Library.MmToDotGDI(nDensity, nValue);
        }

        #endregion
    }

    [ValueConversion(typeof(double), typeof(Point))]
    public class DoubleToPoint : IValueConverter
    {
        /// <summary>
        /// The value must be a boxed double; the unboxing cast throws for int or string input. The
        /// point is (value, 0).
        /// </summary>
        public object Convert(object oValue, Type oTargetType, object oParameter, System.Globalization.CultureInfo oCulture)
        {
            return new Point((double)oValue, 0);
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, System.Globalization.CultureInfo oCulture)
        {
            // Only X comes back, so any Y set on the target is dropped.
            return ((Point)oValue).X;
        }

    }

    // 다중 바인딩의 bool 값들을 하나의 bool로 변환
    public class MultiBooleanToBoolean : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Returns true only when every bound value is a bool equal to its expected flag. The flags
        /// default to true, which makes this a plain AND, and the parameter can set them by
        /// position.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values : Binding 대상 전체 Object list.
            // parameter : MultiBinding의 parameter. 설정에 따라 계산되는 Boolean이 정해짐.

            // values가 null일 경우는 false로 리턴.
            if (values == null) { return false; }

            // 아무 작업이 없을 때 에러 리턴
            if (values.Count() < 1) { return false; }

            // Multi Binging 순서에 대한 operation 생성 ( 기본값 AND 연산을 수행 )
            bool[] parsed_parameter = new bool[values.Count()];
            for (int i = 0; i < parsed_parameter.Count(); i++)
            {
                // Each position starts out expecting true, so values with no matching parameter
                // entry must be true.
                parsed_parameter[i] = true;
            }

            // parameter가 없으면 AND 연산
            // parameter가 있을 경우 부등호 처럼 사용. ex. [1]=True; [2]=False; [3]=true; --> (A And !B And C)
            if (parameter != null && parameter is string && false == string.IsNullOrEmpty(parameter as string))
            {
                var param_string = parameter as string;
                // Spaces are stripped and the text lowercased, so " True ; FALSE " splits into
                // "true" and "false".
                param_string = param_string.Replace(" ", "");
                param_string = param_string.ToLower();  // Case Insensitivity
                // Example: values [true, false, true] with parameter "True;False" give the
                // expected flags [true, false, true], so the result is true. With no parameter,
                // the same values give false.
                string[] parsed_param = param_string.Split(';');

                for (int i = 0; i < parsed_param.Count(); i++)
                {
                    // parameter의 비교식 추출
                    bool temp_bool = true;
                    // TryParse writes false when it fails, so this reset is what keeps an empty or
                    // unparseable entry (such as the piece after a trailing ';') at true.
                    if (null == parsed_param[i] || false == Boolean.TryParse(parsed_param[i], out temp_bool)) { temp_bool = true; }

                    // Entries beyond the number of bound values are ignored.
                    if (i >= parsed_parameter.Count()) { break; }
                    parsed_parameter[i] = temp_bool;
                }

            }

            // parameter 순서대로 ... 
            for (int j = 0; j < parsed_parameter.Count(); j++)
            {
                // Binding된 Object가 Boolean Type이 아니거나
                if ((values[j] is bool) == false) { return false; }

                // Comparator를 검사
                if ((bool)values[j] != parsed_parameter[j]) { return false; }
            }
            // Reached only when all values matched. A null or DependencyProperty.UnsetValue entry
            // is not a bool and returns false earlier.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bindings using this converter must be one-way, since any write-back ends here.
            throw new System.NotSupportedException();
        }
    }

    #region 구 GDI 좌표계(mm, dot) 컨버터
    // GDI 좌표계(mm, dot) 컨버터
    public class UnitConverter : IValueConverter
    {
        /// <summary>
        /// Same settings and defaults as UnitConverterGDI.ConvertParam, but a separate type; this
        /// converter's as-casts accept only this class.
        /// </summary>
        public class ConvertParam
        {
            #region 속성
            // 원래 값의 단위
            private EnumCoordinateUnit m_eBaseUnit = EnumCoordinateUnit.Dot;
            public EnumCoordinateUnit BaseUnit
            { get { return this.m_eBaseUnit; } set { this.m_eBaseUnit = value; } }

            // 결과 값의 단위
            private EnumCoordinateUnit m_eUnit;
            public EnumCoordinateUnit Unit
            { get { return this.m_eUnit; } set { this.m_eUnit = value; } }

            // 기준 density
            private double m_nDensity = 8.0d;
            public double Density
            { get { return this.m_nDensity; } set { this.m_nDensity = value; } }

            // 포맷
            private string m_sFormat = "{0:##0.####}";
            public string StringFormat
            { get { return this.m_sFormat; } set { this.m_sFormat = value; } }

            // 반올림 자릿수 (Convert시)
            private int m_iConvertRoundDigit = 4;
            public int ConvertRoundDigit
            { get { return this.m_iConvertRoundDigit; } set { this.m_iConvertRoundDigit = value; } }

            // 반올림 자릿수 (Convert 역순)
            private int m_iConvertbackRoundDigit;
            public int ConvertbackRoundDigit
            { get { return this.m_iConvertbackRoundDigit; } set { this.m_iConvertbackRoundDigit = value; } }
            #endregion

            /// <summary>
            /// The density is copied from Manager.Design once, when the object is built.
            /// </summary>
            public ConvertParam()
            {
                if (Manager.Design != null)
                {
                    m_nDensity = Manager.Design.DotDensity;
                }
            }
        }

        #region IValueConverter Members
        /// <summary>
        /// Same branch structure and 0 default as UnitConverterGDI.Convert, with the same rounding
        /// rules per path.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 디폴트를 0으로 설정
            object oRetValue = 0;

            // 보정되는 값이 인자로 string이 넘어올 경우..
            if (value is string && LibString.IsEmpty(value.ToString()))
            {
                value = null;
            }

            // convert하기
            ConvertParam convertParam = parameter as UnitConverter.ConvertParam;
            if(convertParam != null && value != null)
            {
                switch(convertParam.BaseUnit)
                {
                    // Dot -> ??
                    case EnumCoordinateUnit.Dot:
                    {
                        switch (convertParam.Unit)
                        {
                            // Dot -> Mm
                            case EnumCoordinateUnit.Mm:
                                oRetValue = this.ConvertDotToMm(value, convertParam.Density, convertParam.ConvertRoundDigit, convertParam.StringFormat);
                                break;
                            // Dot -> Inch
                            case EnumCoordinateUnit.Inch:
                                int iValue = 0;
                                int.TryParse(value.ToString(), out iValue);
                                // Whole-number dot text only; fractional text parses as 0 dots
                                // here.
                                double nInch = (double)Math.Round(Design.Library.DotToInch(convertParam.Density, iValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                oRetValue = string.Format(convertParam.StringFormat, nInch);
                                break;
                            default:
                                oRetValue = value;
                                break;
                        }
                    }
                    break;

                    // Mm -> ??
                    case EnumCoordinateUnit.Mm:
                    {
                        switch (convertParam.Unit)
                        {
                            // Mm -> Inch
                            case EnumCoordinateUnit.Inch:
                                double nDValue = 0.0d;
                                double.TryParse(value.ToString(), out nDValue);
                                double nInch = (double)Math.Round(Design.Library.MmToInch(nDValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                oRetValue = string.Format(convertParam.StringFormat, nInch);
                                break;

                            // Mm -> Dot
                            case EnumCoordinateUnit.Dot:
                                // Millimetres become dots through this class's ConvertMmToDot, the
                                // one place it differs from UnitConverterGDI.
                                oRetValue = this.ConvertMmToDot(value, convertParam.Density);
                                break;

                            default:
                                oRetValue = value;
                                break;
                        }
                    }
                    break;
                }
            }

            return System.Convert.ChangeType(oRetValue, targetType);
        }

        /// <summary>
        /// Inverse of Convert with the same parameter: the value arrives in Unit and leaves in
        /// BaseUnit.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 디폴트를 0으로 설정
            object oRetValue = 0;

            // 보정되는 값이 인자로 string이 넘어올 경우..
            if (value is string && LibString.IsEmpty(value.ToString()))
            {
                value = null;
            }

            // convert하기
            ConvertParam convertParam = parameter as UnitConverter.ConvertParam;
            if (convertParam != null && value != null)
            {
                switch (convertParam.BaseUnit)
                {
                    // Dot -> ??
                    case EnumCoordinateUnit.Dot:
                        {
                            switch (convertParam.Unit)
                            {
                                // Dot -> Mm
                                case EnumCoordinateUnit.Mm:
                                    oRetValue = this.ConvertMmToDot(value, convertParam.Density);
                                    break;
                                // Dot -> Inch
                                case EnumCoordinateUnit.Inch:
                                    double nDValue = 0.0d;
                                    double.TryParse(value.ToString(), out nDValue);
                                    // The result is rounded to ConvertbackRoundDigit places, whole
                                    // dots by default, and then cast to int.
                                    oRetValue = (int)System.Math.Round((double)Design.Library.InchToDot(convertParam.Density, nDValue), convertParam.ConvertbackRoundDigit, MidpointRounding.AwayFromZero);
                                    break;
                                default:
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;

                    // Mm -> ??
                    case EnumCoordinateUnit.Mm:
                        {
                            switch (convertParam.Unit)
                            {
                                // Mm -> Inch
                                case EnumCoordinateUnit.Inch:
                                    double nDValue = 0.0d;
                                    double.TryParse(value.ToString(), out nDValue);
                                    double nMm = (double)Math.Round(Design.Library.InchToMm((double)nDValue), convertParam.ConvertRoundDigit, MidpointRounding.AwayFromZero);
                                    oRetValue = string.Format(convertParam.StringFormat, nMm);
                                    break;

                                // Mm -> Dot
                                case EnumCoordinateUnit.Dot:
                                    // Dots become mm text rounded with ConvertbackRoundDigit,
                                    // whole mm by default.
                                    oRetValue = this.ConvertDotToMm(value, convertParam.Density, convertParam.ConvertbackRoundDigit, convertParam.StringFormat);
                                    break;

                                default:
                                    oRetValue = value;
                                    break;
                            }
                        }
                        break;
                }
            }

            return System.Convert.ChangeType(oRetValue, targetType);
        }
        #endregion
        #region Inner Method

        /// <summary>
        /// Rounds the dot text to a whole number with decimal.Round's round-half-to-even rule
        /// ("12.5" gives 12), then formats the mm result. A value outside int range returns boxed
        /// 0.
        /// </summary>
        private object ConvertDotToMm(object oValue, double nDensity, int iRoundDigit, string sFormat)
        {
            decimal nValue = 0;
            decimal.TryParse(oValue.ToString(), out nValue);
            nValue = decimal.Round(nValue);
            int iConvertValue;
            object oRetValue = 0;

            if (int.TryParse(nValue.ToString(), out iConvertValue))
            {
                double nMm = (double)Math.Round(Design.Library.DotToMm(nDensity, iConvertValue), iRoundDigit, MidpointRounding.AwayFromZero);
                oRetValue = string.Format(sFormat, nMm);
            }

            return oRetValue;
        }

        /// <summary>
        /// Unlike UnitConverterGDI, mm go to dots through Design.Library.MmToDot, not MmToDotGDI,
        /// and the result is returned unrounded.
        /// </summary>
        private object ConvertMmToDot(object oValue, double nDensity)
        {
            double nValue = 0.0d;
            double.TryParse(oValue.ToString(), out nValue);
            return Design.Library.MmToDot(nDensity, nValue);
        }

        #endregion
    }
    #endregion

    public class AddUnit : IValueConverter
    {
        /// <summary>
        /// Appends the parameter text to the value, e.g. 12 with "mm" gives "12mm". A null value
        /// gives an empty string, and a null parameter leaves just the value text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string sRetValue = string.Empty;
            try
            {
                if (value == null)
                {
                    sRetValue = string.Empty;
                }
                else
                {
                    // A parameter that is not a string fails this cast; the exception is logged
                    // and an empty string is returned.
                    sRetValue = string.Format("{0}{1}", value.ToString(), (string)parameter);
                }
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
            }

            return sRetValue;
        }

        /// <summary>
        /// Removes every occurrence of the parameter, not just a trailing one: "12mm" with "mm"
        /// gives "12", and "mm1mm" gives "1".
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string sRetValue = string.Empty;
            try
            {
                // A null value throws here and comes back as an empty string after logging.
                sRetValue = value.ToString();
                // If Replace throws for a null or empty parameter, sRetValue already holds the
                // value text, which is returned unchanged after logging.
                sRetValue = sRetValue.Replace((string)parameter, "");
            }
            catch (Exception ex)
            {
                Manager.App.OutputExceptionLog(ex);
            }

            return sRetValue;
        }
    }

    // Enum Type -> Binding bool과 연결
    public class EnumMatchToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Returns true when the bound enum value equals any name in the ';'-separated parameter.
        /// For example, EnumCoordinateUnit.Mm with "Dot;Mm" gives true. Null input, a non-string
        /// parameter or a non-enum value returns UnsetValue.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            String parameterString = parameter as String;
            if (parameterString == null)
                return DependencyProperty.UnsetValue;

            if (!value.GetType().IsEnum)
                return DependencyProperty.UnsetValue;

            // Values that are not a defined member, such as a combined flag value, stop here with
            // UnsetValue.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            parameterString.Replace(" ", "");
            string[] parameters = parameterString.Split(';');

            if (parameters != null)
            {
                for (long i = 0; i < parameters.Count(); ++i)
                {
                    // Names are matched case-sensitively, and any name that is not in the enum
                    // makes Enum.Parse throw. Both casts unbox to int, so the enum's underlying
                    // type must be int.
                    if ((int)Enum.Parse(value.GetType(), parameters[i], false) == (int)value)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only a true value writes back, and it writes the first listed name: with "Dot;Mm", a
        /// true value yields Dot. False or null returns UnsetValue, so no enum value is produced.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String parameterString = parameter as String;
            if (parameterString == null || (value as bool?) != true)
                return DependencyProperty.UnsetValue;

            parameterString.Replace(" ", "");
            string[] parameters = parameterString.Split(';');

            if (parameters != null && parameters.Count() > 0)
            {
                // targetType is the source property's type, and this parse is also case-sensitive.
                return Enum.Parse(targetType, parameters[0]);
            }

            return DependencyProperty.UnsetValue;
        }
    }
}
