using System;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Xunit;

namespace MLCommon.Tests
{
    /// <summary>
    /// The edit rules a variable's value goes through when a label is printed (CreatePrinterCommandProc calls
    /// these per record). The date text itself is made by DateTimeFormat, whose static constructor reads
    /// Manager.GetString (the WPF string resources) and so cannot run under Mono; the date test takes the date
    /// arithmetic (PassTimeSettings) that MLEdit.DateEditForNonInput applies before formatting.
    /// </summary>
    public class EditRuleTests
    {
        private readonly MLEdit edit = new MLEdit();

        [Fact]
        public void DateMovesByThePassTimeSettings()
        {
            var january31 = new DateTime(2024, 1, 31);
            // The other inputs are empty; days only matters for the Variable type, which takes its
            // day count from this text.
            DateTime Pass(PassTimeSettings settings, string days = "") => settings.AddPassTimeToDateTime(january31, "", "", days, "", "");

            // Jan 31 + 1 month is clamped to the last day of February, the 29th in 2024.
            Assert.Equal(new DateTime(2024, 2, 29), Pass(new PassTimeSettings { IsPassTime = true, Month = 1 }));
            // Past: 2024-01-31 − 1 year = 2023-01-31, − 10 days = 2023-01-21.
            Assert.Equal(new DateTime(2023, 1, 21), Pass(new PassTimeSettings { IsPassTime = true, PastOrFuture = EnumPastOrFuture.Past, Year = 1, Day = 10 }));
            // Days read from the text "9": Jan 31 + 9 = Feb 9.
            Assert.Equal(new DateTime(2024, 2, 9), Pass(new PassTimeSettings { IsPassTime = true, Type = EnumPassTimeType.Variable }, "9"));
            // Ordinal counts the start day as day 1, so 3 days end on Feb 2, not Feb 3.
            Assert.Equal(new DateTime(2024, 2, 2), Pass(new PassTimeSettings { IsPassTime = true, Day = 3, IsAdditionalDayAsOrdinal = true }));
            // Jan 31 + 1 day = Feb 1, then moved to the end of that month, Feb 29.
            Assert.Equal(new DateTime(2024, 2, 29), Pass(new PassTimeSettings { IsPassTime = true, Day = 1, IsEndOfMonth = true, TargetEndOfMonth = EnumTargetEndOfMonth.CurrentMonth }));
            // With IsPassTime off the settings are ignored and the date is unchanged.
            Assert.Equal(new DateTime(2024, 1, 31), Pass(new PassTimeSettings { IsPassTime = false, Month = 1 }));
            // Friday, 3 days back, is Tuesday.
            Assert.Equal(DayOfWeek.Tuesday, new PassTimeSettings { IsPassTime = true, PastOrFuture = EnumPastOrFuture.Past, Day = 3 }.AddPassTimeToWeek(DayOfWeek.Friday, "", "", "", "", ""));
        }

        [Fact]
        public void CounterStepsWithinItsRange()
        {
            var counter = new VariableItem(EnumVariableType.Sequence);
            var range = counter.SequenceSettings.SequenceLayoutSettings;
            range.StartRange = 1;
            range.EndRange = 9;
            range.Increments = 4;
            range.IsLoop = true;
            int? carry = null;

            string first = counter.GetInitSequenceValue(true, true, false);
            string second = counter.GetSequenceUpValue(first, ref carry, 0);
            string third = counter.GetSequenceUpValue(second, ref carry, 0);
            // Steps of 4 from 1 land exactly on EndRange 9.
            Assert.Equal(new[] { "1", "5", "9" }, new[] { first, second, third });
            Assert.Equal(0, carry);
            // 9 + 4 passes the end, so with IsLoop the value wraps to StartRange and carry becomes
            // 1.
            Assert.Equal("1", counter.GetSequenceUpValue(third, ref carry, 0));
            Assert.Equal(1, carry);

            counter.SaveSequenceValue("5", true, false);
            // The saved value replaces the start as the next initial value.
            Assert.Equal("5", counter.GetInitSequenceValue(true, true, false));
            range.IsLoop = false;
            // Without IsLoop the value stays at the end instead of wrapping.
            Assert.Equal("9", counter.GetSequenceUpValue("9", ref carry, 0));

            range.BaseType = EnumSequenceBaseType.Base16;
            range.StartRange = 0;
            range.EndRange = 255;
            range.Increments = 1;
            // Hex F + 1 = 10.
            Assert.Equal("10", counter.GetSequenceUpValue("F", ref carry, 0));
            // Base 36: "1Z" = 1 × 36 + 35 = 71.
            Assert.True(SequencePrinterSettings.DoValidateStartValueExpansion(EnumSequenceBaseType.Base36, "1Z", out var start36) && start36 == 71);
        }

        [Fact]
        public void CheckDigitFollowsItsType()
        {
            string CheckDigit(EnumCheckDigitType type, string data)
            {
                Assert.True(edit.CalculateCheckDigit(data, new CheckDigitSettingsBase { CheckDigitType = type }, out string digit));
                return digit;
            }

            // Weights 3,1 from the right give a sum of 126; 10 − 6 = 4.
            Assert.Equal("4", CheckDigit(EnumCheckDigitType.JAN_EAN_MOD10, "490123456789"));
            // C12+O24+D13+E14+3+9 = 75; 75 mod 43 = 32, which is W.
            Assert.Equal("W", CheckDigit(EnumCheckDigitType.CODE39_MOD43, "CODE39"));
            // A16+1+2+3+4+B17 = 43; 43 mod 16 = 11; 16 − 11 = 5.
            Assert.Equal("5", CheckDigit(EnumCheckDigitType.CODABAR_NW7_MOD16, "A1234B"));
            // 1234 mod 7 = 2.
            Assert.Equal("2", CheckDigit(EnumCheckDigitType.CODABAR_NW7_7DR, "1234"));
            // 1234 mod 9 = 1; 9 − 1 = 8.
            Assert.Equal("8", CheckDigit(EnumCheckDigitType.CODABAR_NW7_9DSR, "1234"));
            Assert.True(edit.CalculatePriceCd("1234", out string priceDigit));
            Assert.Equal("9", priceDigit);
            // A non-digit makes the calculation fail.
            Assert.False(edit.CalculatePriceCd("12A4", out _));
        }

        [Fact]
        public void PriceRoundsToItsSignificantDigitsAndExponent()
        {
            string Round(string price, EnumRoundType type, bool reverse, EnumExponentPos up)
            {
                Assert.True(edit.CalculateMarume(price, 3, type, reverse, up, out string result));
                return result;
            }

            // 123456 keeps 3 digits followed by the exponent 3. Top rounds the rest up to 124, End
            // cuts it off to 123, reverse puts the exponent first and Digit appends the digit
            // count 6.
            Assert.Equal("1243", Round("123456", EnumRoundType.Exponent, false, EnumExponentPos.Top));
            Assert.Equal("1233", Round("123456", EnumRoundType.Exponent, false, EnumExponentPos.End));
            Assert.Equal("3123", Round("123456", EnumRoundType.Exponent, true, EnumExponentPos.End));
            Assert.Equal("1236", Round("123456", EnumRoundType.Digit, false, EnumExponentPos.End));
            // Rounding up carries: 99951 becomes 100 × 10^3.
            Assert.Equal("1003", Round("99951", EnumRoundType.Exponent, false, EnumExponentPos.Top));
            Assert.False(edit.CalculateMarume("12A", 3, EnumRoundType.Exponent, false, EnumExponentPos.Top, out _));
        }

        [Fact]
        public void TaxIsAddedAndRoundedAtTheChosenPlace()
        {
            string Tax(string price, EnumTaxType type, EnumTaxRoundType round, EnumTaxRoundPoint point)
            {
                Assert.True(edit.GetTaxString(price, 8m, type, round, point, out string result));
                return result;
            }

            // 1234 × 1.08 = 1332.72. The first two places give a whole number, TwoDecimalPoints
            // keeps one decimal, and OnesPlace rounds at the ones (1330).
            Assert.Equal("1332", Tax("1234", EnumTaxType.Included, EnumTaxRoundType.RoundDown, EnumTaxRoundPoint.OnePlaceOfDecimals));
            Assert.Equal("1333", Tax("1234", EnumTaxType.Included, EnumTaxRoundType.RoundUp, EnumTaxRoundPoint.OneDecimalPoint));
            Assert.Equal("1332.7", Tax("1234", EnumTaxType.Included, EnumTaxRoundType.RoundDown, EnumTaxRoundPoint.TwoDecimalPoints));
            Assert.Equal("1330", Tax("1234", EnumTaxType.Included, EnumTaxRoundType.RoundDown, EnumTaxRoundPoint.OnesPlace));
            // Inside takes the tax out of a price that includes it: 1080 × 8 / 108 = 80, padded to
            // the input's width of 4.
            Assert.Equal("  80", Tax("1080", EnumTaxType.Inside, EnumTaxRoundType.RoundedNearest, EnumTaxRoundPoint.OneDecimalPoint));
            // Excluded gives the price before tax: 1080 / 1.08 = 1000.
            Assert.Equal("1000", Tax("1080", EnumTaxType.Excluded, EnumTaxRoundType.RoundDown, EnumTaxRoundPoint.OneDecimalPoint));
        }
    }
}
