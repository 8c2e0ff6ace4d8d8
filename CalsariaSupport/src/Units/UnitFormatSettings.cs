/*
 * Stores digit counts for the integer and fraction parts plus a ShowPostfix flag, and prints
 * numbers as zero-padded text from them. ToNumberString rounds once, then joins the padded integer
 * part from ToLeadingNumbersString with the padded fraction from ToTrailingNumbersString.
 * GetFormat builds the matching pattern of zeros. A default-constructed struct skips the setters,
 * so its digit counts are zero.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Calsaria.Support.Units
{
    public struct UnitFormatSettings
    {
        private int _leadingDigits;

        private int _trailingDigits;

        private bool _showPostfix;

        [DefaultValue(1)]
        public int LeadingDigits
        {
            get
            {
                return _leadingDigits;
            }

            set
            {
                // Clamped so that at least one integer digit always prints; for example, 0 becomes
                // 1.
                _leadingDigits = Math.Max(1, value);
            }
        }

        [DefaultValue(2)]
        public int TrailingDigits
        {
            get
            {
                return _trailingDigits;
            }

            set
            {
                _trailingDigits = Math.Max(0, value);
            }
        }

        [DefaultValue(true)]
        public bool ShowPostfix
        {
            get
            {
                return _showPostfix;
            }

            set
            {
                _showPostfix = value;
            }
        }

        public string ToLeadingNumbersString(double number)
        {
            // The cast truncates toward zero and "D" pads with zeros, so 3.7 with two digits gives
            // "03", while -0.4 gives "00" with no sign.
            return ((long)number).ToString("D" + _leadingDigits);
        }

        public string ToTrailingNumbersString(double number)
        {
            // Scales the absolute fraction by the digit count: 3.456 with two digits gives 0.456 ×
            // 100 = 45.6, which rounds to 46.
            return ((int)Math.Round(Math.Abs(number % 1) * Math.Pow(10, _trailingDigits))).ToString("D" + _trailingDigits);
        }

        public string ToNumberString(double number)
        {
            // Rounding first keeps both parts consistent, so 2.999 at two digits becomes 3.00. The
            // cap of 15 is the largest digit count Math.Round accepts.
            var rounded = Math.Round(number, Math.Min(_trailingDigits, 15));
            // Adds back the minus sign that the integer cast drops, so -0.25 prints as "-0.25".
            var sign = rounded < 0 && (long)rounded == 0 ? "-" : "";
            return sign + ToLeadingNumbersString(rounded) + "." + ToTrailingNumbersString(rounded);
        }

        public string FormatString
        {
            get
            {
                return GetFormat();
            }
        }

        public UnitFormatSettings(int leadingDigits, int trailingDigits, bool showPostfix)
            : this()
        {
            LeadingDigits = leadingDigits;
            TrailingDigits = trailingDigits;
            ShowPostfix = showPostfix;
        }

        public UnitFormatSettings(int leadingDigits, int trailingDigits)
            : this(leadingDigits, trailingDigits, true)
        {
        }

        public string GetFormat()
        {
            // For example, 2 leading and 3 trailing digits give "00.000".
            var sb = new StringBuilder((_leadingDigits + _trailingDigits + _trailingDigits) > 0 ? 1 : 0);

            for (int i = 0; i < _leadingDigits; ++i)
            {
                sb.Append('0');
            }
            if (_trailingDigits > 0)
            {
                sb.Append('.');
                for (int i = 0; i < _trailingDigits; ++i)
                {
                    sb.Append('0');
                }
            }
            return sb.ToString();
        }
    }
}
