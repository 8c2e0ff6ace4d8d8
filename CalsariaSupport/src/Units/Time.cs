/*
 * Holds a duration as TimeSpan ticks and converts it to and from multi-unit text such as days,
 * hours, minutes, seconds and milliseconds. Formatting picks the units from two TimeUnit flag sets
 * in TimeSpanFormatSettings. Auto units are shown when their part is non-zero, and forced units
 * are always shown. The largest chosen unit takes the whole remaining total, and only the smallest
 * keeps a fraction. Parsing sums every number found before a unit word, with an optional default
 * unit for a bare number. Tick counts and postfixes come from a TimeUnitAttribute on each enum
 * field, read by reflection. TimeUnitTypeConverter uses the shared static TypeConverterSettings to
 * edit long or TimeSpan properties as text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Calsaria.Support.Resources;

namespace Calsaria.Support.Units
{
    public class Time : Unit
    {
        public const TimeUnit DefaultTimeUnit = TimeUnit.Second;
        /// <summary>
        /// Zero is the empty flag set. It marks "no unit" for forced units and for the default
        /// parse unit.
        /// </summary>
        public const int TimeUnit_None = 0;

        /// <summary>
        /// Five optional groups in fixed order capture numbers for day, hour, minute, second and
        /// millisecond. The negative lookahead stops "ms" and "millisecond" from being taken as
        /// minutes. Parse sums the groups of every match, so a later part such as "5 s 2 h" is
        /// picked up by a second match. Numbers may be empty, so a unit word alone yields an empty
        /// group that fails to parse and adds nothing.
        /// </summary>
        private const string _parseTimeStringRegex = @"(?:([+-]?\d*[.,]?\d*)\s*d(?:ay)?)?\s*(?:([+-]?\d*[.,]?\d*)\s*h(?:ours|our|r)?)?\s*(?:([+-]?\d*[.,]?\d*)\s*(?!millisecond|ms)(?:minutes|minute|min|m))?\s*(?:([+-]?\d*[.,]?\d*)\s*s(?:econds|econd|ec)?)?\s*(?:([+-]?\d*[.,]?\d*)\s*(?:milliseconds|millisecond|ms))?";

        /// <summary>
        /// The largest-to-smallest order lets ToString find the first and the last selected unit in
        /// one pass.
        /// </summary>
        public static readonly TimeUnit[] TimeUnitsInDescendingOrder = new TimeUnit[]
        {
            TimeUnit.Day,
            TimeUnit.Hour,
            TimeUnit.Minute,
            TimeUnit.Second,
            TimeUnit.Millisecond
        };

        /// <summary>
        /// TimeSpanFormatSettings is a struct, so this field is a copy. Changing it, for example
        /// through the UnitType setter, never alters the static default.
        /// </summary>
        private TimeSpanFormatSettings _timeSpanFormat = TimeSpanFormatSettings.DefaultTimeSpanFormat;

        public long Ticks
        {
            get { return _ticks; }

            set { _ticks = value; }
        }

        public TimeSpan TimeSpan
        {
            get { return TimeSpan.FromTicks(_ticks); }
        }

        public TimeSpanFormatSettings TimeSpanFormat
        {
            get
            {
                return _timeSpanFormat;
            }

            set
            {
                _timeSpanFormat = value;
            }
        }

        /// <summary>
        /// This is the instance's forced unit set and may be None. For None, GetTicks returns 0, so
        /// AddStep and SubtractStep leave the value unchanged.
        /// </summary>
        public TimeUnit TimeUnitType
        {
            get
            {
                return (TimeUnit)UnitType;
            }
        }

        private long _ticks;

        public Time(long ticks)
        {
            _ticks = ticks;
        }

        public Time(TimeSpan timeSpan)
        {
            _ticks = timeSpan.Ticks;
        }

        /// <summary>
        /// Without a default unit, a bare number such as "90" makes Parse throw
        /// TimeSpanFormatterException.
        /// </summary>
        public Time(string timeString)
        {
            _ticks = Parse(timeString);
        }

        public override string ToString()
        {
            return ToString(_ticks, _timeSpanFormat, _unitFormatSettings);
        }

        private static string GetTimeUnitPostFix(TimeUnit timeUnit)
        {
            return timeUnit.GetPostFix();
        }

        private static long GetTimeUnitTicks(TimeUnit timeUnit)
        {
            return timeUnit.GetTicks();
        }

        public static string ToString(long timeSpanTicks)
        {
            return ToString(timeSpanTicks, TimeSpanFormatSettings.DefaultTimeSpanFormat, TimeSpanFormatSettings.DefaultUnitFormatSettings);
        }

        public static string ToString(TimeSpan timeSpan)
        {
            return ToString(timeSpan.Ticks, TimeSpanFormatSettings.DefaultTimeSpanFormat, TimeSpanFormatSettings.DefaultUnitFormatSettings);
        }

        public static string ToString(long timeSpanTicks, TimeSpanFormatSettings timeSpanFormatSettings)
        {
            return ToString(timeSpanTicks, timeSpanFormatSettings, TimeSpanFormatSettings.DefaultUnitFormatSettings);
        }

        public static string ToString(TimeSpan timeSpan, TimeSpanFormatSettings timeSpanFormatSettings)
        {
            return ToString(timeSpan.Ticks, timeSpanFormatSettings, TimeSpanFormatSettings.DefaultUnitFormatSettings);
        }

        public static string ToString(long timeSpanTicks, TimeSpanFormatSettings timeSpanFormat, UnitFormatSettings unitFormatSettings)
        {
            return ToString(
                timeSpanTicks,
                timeSpanFormat.AutoUnits,
                timeSpanFormat.ForcedUnits,
                unitFormatSettings.LeadingDigits,
                unitFormatSettings.TrailingDigits,
                false,
                timeSpanFormat.ForceTrailingDigits);
        }

        public static string ToString(TimeSpan timeSpan, TimeSpanFormatSettings timeSpanFormat, UnitFormatSettings unitFormatSettings)
        {
            return ToString(
                timeSpan.Ticks,
                timeSpanFormat.AutoUnits,
                timeSpanFormat.ForcedUnits,
                unitFormatSettings.LeadingDigits,
                unitFormatSettings.TrailingDigits,
                false,
                timeSpanFormat.ForceTrailingDigits);
        }

        /// <summary>
        /// A part that is not last is rounded to a whole number and followed by a space and its
        /// postfix. The last part gets trailingDigits decimals, each '0' when forced and '#'
        /// otherwise, with no space before the postfix. For 2.5 with 3 digits this gives "2.5" plus
        /// the postfix, or "2.500" when forced. string.Format uses the current culture's decimal
        /// separator.
        /// </summary>
        private static string formatNumber(double value, string postfix, bool isLast, int trailingDigits, bool forceTrailingDigits)
        {
            if (!isLast)
            {
                return string.Format("{0:0} {1}", value, postfix);
            }

            var formatString = new StringBuilder("{0:0.");
            while (trailingDigits-- > 0)
            {
                formatString.Append(forceTrailingDigits ? '0' : '#');
            }

            formatString.Append("}{1}");

            return string.Format(formatString.ToString(), value, postfix);
        }

        /// <summary>
        /// Formats the absolute value and prepends "-" for negative input. A part is written only
        /// when its value is above zero or its unit is forced, so zero parts between shown parts
        /// are skipped.
        /// </summary>
        public static string ToString(
            long timeSpanTicks,
            TimeUnit timeUnitsAuto,
            TimeUnit timeUnitsForce,
            int leadingDigits,
            int trailingDigits,
            bool forceExactValue = false,
            bool forceTrailingDigits = false)
        {
            var result = new StringBuilder();

            var timeSpan = TimeSpan.FromTicks(timeSpanTicks < 0 ? -timeSpanTicks : timeSpanTicks);

            var firstUnit = (TimeUnit)TimeUnit_None;
            var lastUnit = (TimeUnit)TimeUnit_None;

            // Zero ticks with nothing forced would fail every "value > 0" test and return an empty
            // string, so seconds are forced to print a zero.
            if (timeSpanTicks == 0 && timeUnitsForce == (TimeUnit)TimeUnit_None)
            {
                timeUnitsForce = TimeUnit.Second;
            }

            // Forced units always take part in the selection, even when they are missing from the
            // auto set.
            timeUnitsAuto |= timeUnitsForce;

            if (timeUnitsAuto == (TimeUnit)TimeUnit_None)
            {
                timeUnitsAuto = TimeUnit.Second;
            }

            // After this loop, firstUnit is the largest selected unit and lastUnit the smallest.
            // For the default Day|Hour|Minute|Second these are Day and Second.
            foreach (var unit in TimeUnitsInDescendingOrder)
            {
                if ((timeUnitsAuto & unit) != 0)
                {
                    if (firstUnit == (TimeUnit)TimeUnit_None)
                    {
                        firstUnit = unit;
                    }

                    lastUnit = unit;
                }
            }

            if (forceExactValue)
            {
                // Raises the decimals so one tick of the last unit stays visible. If the last
                // unit's attribute gives 10,000,000 ticks, ceil(log10) is 7, so at least 7
                // decimals are printed.
                trailingDigits = Math.Max(trailingDigits, (int)Math.Ceiling(Math.Log10(lastUnit.GetTicks())));
            }

            bool isAppended = false;

            if ((timeUnitsAuto & TimeUnit.Day) != 0)
            {
                // The first unit takes the whole total, while lower units take only the remainder
                // below the next larger unit. Every unit except the last is floored. For 90
                // minutes with Hour|Minute, hours are floor(1.5) = 1 and minutes are 90 % 60 = 30.
                double value = firstUnit == TimeUnit.Day ? timeSpan.TotalDays : timeSpan.Days;
                if (lastUnit != TimeUnit.Day)
                {
                    value = Math.Floor(value);
                }

                if (value > 0 || (timeUnitsForce & TimeUnit.Day) != 0)
                {
                    if (isAppended)
                    {
                        result.Append(' ');
                    }
                    isAppended = true;

                    result.Append(formatNumber(value, TimeUnit.Day.GetPostFix(), lastUnit == TimeUnit.Day, trailingDigits, forceTrailingDigits));
                }
            }

            if ((timeUnitsAuto & TimeUnit.Hour) != 0)
            {
                // If Hour is the first unit, TotalHours may exceed 24 because there is no day part
                // to absorb it.
                double value = firstUnit == TimeUnit.Hour ? timeSpan.TotalHours : timeSpan.TotalHours % 24;
                if (lastUnit != TimeUnit.Hour)
                {
                    value = Math.Floor(value);
                }

                if (value > 0 || (timeUnitsForce & TimeUnit.Hour) != 0)
                {
                    if (isAppended)
                    {
                        result.Append(' ');
                    }
                    isAppended = true;

                    result.Append(formatNumber(value, TimeUnit.Hour.GetPostFix(), lastUnit == TimeUnit.Hour, trailingDigits, forceTrailingDigits));
                }
            }

            if ((timeUnitsAuto & TimeUnit.Minute) != 0)
            {
                double value = firstUnit == TimeUnit.Minute ? timeSpan.TotalMinutes : timeSpan.TotalMinutes % 60;
                if (lastUnit != TimeUnit.Minute)
                {
                    value = Math.Floor(value);
                }

                if (value > 0 || (timeUnitsForce & TimeUnit.Minute) != 0)
                {
                    if (isAppended)
                    {
                        result.Append(' ');
                    }
                    isAppended = true;

                    result.Append(formatNumber(value, TimeUnit.Minute.GetPostFix(), lastUnit == TimeUnit.Minute, trailingDigits, forceTrailingDigits));
                }
            }

            if ((timeUnitsAuto & TimeUnit.Second) != 0)
            {
                // With the default settings, 3,725.25 seconds prints as "1" hour, "2" minutes and
                // "5.25" seconds; the day part is 0 and is skipped.
                double value = firstUnit == TimeUnit.Second ? timeSpan.TotalSeconds : timeSpan.TotalSeconds % 60;
                if (lastUnit != TimeUnit.Second)
                {
                    value = Math.Floor(value);
                }

                if (value > 0 || (timeUnitsForce & TimeUnit.Second) != 0)
                {
                    if (isAppended)
                    {
                        result.Append(' ');
                    }
                    isAppended = true;

                    result.Append(formatNumber(value, TimeUnit.Second.GetPostFix(), lastUnit == TimeUnit.Second, trailingDigits, forceTrailingDigits));
                }
            }

            if ((timeUnitsAuto & TimeUnit.Millisecond) != 0)
            {
                // Milliseconds appear only when selected or forced, as in FullTimeSpanFormat. As
                // the last unit they keep their sub-millisecond fraction.
                double value = firstUnit == TimeUnit.Millisecond ? timeSpan.TotalMilliseconds : timeSpan.TotalMilliseconds % 1000;
                if (lastUnit != TimeUnit.Millisecond)
                {
                    value = Math.Floor(value);
                }

                if (value > 0 || (timeUnitsForce & TimeUnit.Millisecond) != 0)
                {
                    if (isAppended)
                    {
                        result.Append(' ');
                    }
                    isAppended = true;

                    result.Append(formatNumber(value, TimeUnit.Millisecond.GetPostFix(), lastUnit == TimeUnit.Millisecond, trailingDigits, forceTrailingDigits));
                }
            }

            return timeSpanTicks < 0 ? "-" + result.ToString() : result.ToString();
        }

        /// <summary>
        /// Replaces commas with points first, so "1,5 h" reads like "1.5 h" under the invariant
        /// culture. Each captured number is multiplied by its unit's ticks and truncated to long
        /// before it is added.
        /// </summary>
        public static long Parse(string timeString, TimeUnit defaultUnit)
        {
            timeString = timeString.Replace(',', '.');
            var matches = Regex.Matches(
                timeString,
                _parseTimeStringRegex,
                RegexOptions.IgnoreCase);

            long ticks = 0;
            double result;
            bool found = false;

            foreach (Match match in matches)
            {
                if (double.TryParse(match.Groups[1].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    ticks += (long)(result * (long)TimeUnit.Day.GetTicks());
                    found = true;
                }
                if (double.TryParse(match.Groups[2].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    ticks += (long)(result * (long)TimeUnit.Hour.GetTicks());
                    found = true;
                }
                if (double.TryParse(match.Groups[3].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    ticks += (long)(result * (long)TimeUnit.Minute.GetTicks());
                    found = true;
                }
                if (double.TryParse(match.Groups[4].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    ticks += (long)(result * (long)TimeUnit.Second.GetTicks());
                    found = true;
                }
                if (double.TryParse(match.Groups[5].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    ticks += (long)(result * (long)TimeUnit.Millisecond.GetTicks());
                    found = true;
                }
            }

            if (!found)
            {
                // When no unit word yields a number, the whole string is tried as a bare number in
                // defaultUnit. With Minute as the default, "2.5" gives 2.5 minutes of ticks. With
                // None as the default, this step is skipped and the method throws.
                if (double.TryParse(timeString, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                {
                    if (defaultUnit != (TimeUnit)TimeUnit_None)
                    {
                        ticks += (long)(result * (long)defaultUnit.GetTicks());
                        found = true;
                    }
                }
            }

            if (!found)
            {
                throw new TimeSpanFormatterException("Time string ( " + timeString + " ) has no match");
            }

            return ticks;
        }

        public static long Parse(string timeString)
        {
            return Parse(timeString, (TimeUnit)TimeUnit_None);
        }

        /// <summary>
        /// Any exception from Parse, including one thrown for a null string, results in false and a
        /// value of 0.
        /// </summary>
        public static bool TryParse(string timeString, TimeUnit defaultTimeUnit, out long value)
        {
            try
            {
                value = Parse(timeString, defaultTimeUnit);
                return true;
            }
            catch (Exception)
            {
            }

            value = 0;
            return false;
        }

        public static bool TryParse(string timeString, TimeUnit defaultTimeUnit, out TimeSpan value)
        {
            if (TryParse(timeString, defaultTimeUnit, out long ticks))
            {
                value = TimeSpan.FromTicks(ticks);
                return true;
            }

            // On failure, value is TimeSpan.MinValue rather than zero.
            value = TimeSpan.MinValue;
            return false;
        }

        public static bool TryParse(string timeString, out long value)
        {
            return TryParse(timeString, (TimeUnit)TimeUnit_None, out value);
        }

        public static implicit operator Time(string s)
        {
            return new Time(s);
        }

        /// <summary>
        /// Exposes the raw tick count as a double. The setter truncates any fraction toward zero.
        /// </summary>
        public override double Value
        {
            get { return _ticks; }

            set { _ticks = (long)value; }
        }

        /// <summary>
        /// Both the getter and the setter work on the forced units of this instance's own copy of
        /// the format settings.
        /// </summary>
        public override Enum UnitType
        {
            get
            {
                return _timeSpanFormat.ForcedUnits;
            }

            set
            {
                _timeSpanFormat.ForcedUnits = (TimeUnit)value;
            }
        }

        public override Unit AddStep()
        {
            _ticks += TimeUnitType.GetTicks();

            return this;
        }

        public override Unit SubtractStep()
        {
            _ticks -= TimeUnitType.GetTicks();

            return this;
        }

        /// <summary>
        /// Reads a bare number in the forced unit. On failure, the current ticks stay unchanged.
        /// </summary>
        public override bool TryParse(string s)
        {
            long parsedTicks;
            if (!TryParse(s, TimeUnitType, out parsedTicks))
            {
                return false;
            }
            _ticks = parsedTicks;
            return true;
        }

        public override Array GetUnitValues()
        {
            return Enum.GetValues(typeof(TimeUnit));
        }

        /// <summary>
        /// Passes forceExactValue, so the smallest shown unit gets enough decimals to show a single
        /// tick.
        /// </summary>
        public override string ToStringExact()
        {
            return ToString(
                _ticks,
                _timeSpanFormat.AutoUnits,
                _timeSpanFormat.ForcedUnits,
                _unitFormatSettings.LeadingDigits,
                _unitFormatSettings.TrailingDigits,
                true,
                _timeSpanFormat.ForceTrailingDigits);
        }
    }

    /// <summary>
    /// Because this is a struct, each static property hands out a copy that callers may change
    /// freely. TypeConverterSettings also has a setter that replaces the process-wide settings used
    /// by TimeUnitTypeConverter.
    /// </summary>
    public struct TimeSpanFormatSettings
    {
        public static readonly UnitFormatSettings DefaultUnitFormatSettings = new UnitFormatSettings(1, 3);

        /// <summary>
        /// The default leaves out milliseconds and reads bare numbers as invalid, because its parse
        /// unit is None.
        /// </summary>
        private static TimeSpanFormatSettings _defaultTimeSpanFormat = new TimeSpanFormatSettings()
        {
            AutoUnits = TimeUnit.Day | TimeUnit.Hour | TimeUnit.Minute | TimeUnit.Second,
            ForcedUnits = (TimeUnit)Time.TimeUnit_None,
            ForceTrailingDigits = false,
            DefaultParseUnit = (TimeUnit)Time.TimeUnit_None,
        };

        public static TimeSpanFormatSettings DefaultTimeSpanFormat { get { return _defaultTimeSpanFormat; } }

        private static TimeSpanFormatSettings _fullTimeSpanFormat = new TimeSpanFormatSettings()
        {
            AutoUnits = TimeUnit.Day | TimeUnit.Hour | TimeUnit.Minute | TimeUnit.Second | TimeUnit.Millisecond,
            ForcedUnits = (TimeUnit)Time.TimeUnit_None,
            ForceTrailingDigits = false,
            DefaultParseUnit = (TimeUnit)Time.TimeUnit_None,
        };

        public static TimeSpanFormatSettings FullTimeSpanFormat { get { return _fullTimeSpanFormat; } }

        private static TimeSpanFormatSettings _exactTimeSpanFormat = new TimeSpanFormatSettings()
        {
            AutoUnits = TimeUnit.Day | TimeUnit.Hour | TimeUnit.Minute | TimeUnit.Second,
            ForcedUnits = (TimeUnit)Time.TimeUnit_None,
            ForceTrailingDigits = false,
            DefaultParseUnit = (TimeUnit)Time.TimeUnit_None,
        };

        public static TimeSpanFormatSettings ExactTimeSpanFormat { get { return _exactTimeSpanFormat; } }

        /// <summary>
        /// Bare numbers typed into a property grid are read as seconds.
        /// </summary>
        private static TimeSpanFormatSettings _typeConverterSettings = new TimeSpanFormatSettings()
        {
            AutoUnits = TimeUnit.Day | TimeUnit.Hour | TimeUnit.Minute | TimeUnit.Second,
            ForcedUnits = (TimeUnit)Time.TimeUnit_None,
            ForceTrailingDigits = false,
            DefaultParseUnit = TimeUnit.Second,
        };

        public static TimeSpanFormatSettings TypeConverterSettings { get { return _typeConverterSettings; } set { _typeConverterSettings = value; } }

        /// <summary>
        /// AutoUnits are printed only when non-zero, while ForcedUnits are always printed, even as
        /// zero.
        /// </summary>
        public TimeUnit AutoUnits { get; set; }

        public TimeUnit ForcedUnits { get; set; }

        public bool ForceTrailingDigits { get; set; }

        /// <summary>
        /// Used as the unit for bare numbers by TimeUnitTypeConverter's parsing.
        /// </summary>
        public TimeUnit DefaultParseUnit { get; set; }
    }

    public class TimeSpanFormatterException : System.Exception
    {
        public TimeSpanFormatterException(string message)
            : base(message)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class TimeUnitExtensionMethods
    {
        /// <summary>
        /// Looks up the enum field named by the unit's ToString and reads its UnitAttribute. None
        /// and fields without the attribute throw UnitAttributeException.
        /// </summary>
        public static UnitAttribute GetUnitAttribute(TimeUnit timeUnit)
        {
            if (timeUnit != (TimeUnit)Time.TimeUnit_None)
            {
                if (Attribute.GetCustomAttribute(timeUnit.GetType().GetField(timeUnit.ToString()), typeof(UnitAttribute)) is UnitAttribute unitAttribute)
                {
                    return unitAttribute;
                }
            }

            throw new UnitAttributeException("Time unit is missing an attribute");
        }

        public static string GetPostFix(this TimeUnit timeUnit)
        {
            return GetUnitAttribute(timeUnit).PostFix;
        }

        /// <summary>
        /// Returns 0 when the unit has no attribute, for example None, because the
        /// UnitAttributeException is caught.
        /// </summary>
        public static long GetTicks(this TimeUnit timeUnit)
        {
            try
            {
                return (GetUnitAttribute(timeUnit) as TimeUnitAttribute).Ticks;
            }
            catch(UnitAttributeException)
            {
            }
            return 0;
        }
    }

    /// <summary>
    /// Stores how many TimeSpan ticks one unit is worth. Parse, ToString and the step methods all
    /// multiply by this value.
    /// </summary>
    internal class TimeUnitAttribute : UnitAttribute
    {
        public long Ticks { get; private set; }

        public TimeUnitAttribute(string postFix, string regEx, string humanFriendlyResourceName, long ticks)
            : base(postFix, regEx, humanFriendlyResourceName)
        {
            Ticks = ticks;
        }
    }

    public class TimeUnitTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Parses text only for properties typed long or TimeSpan, using
        /// TypeConverterSettings.DefaultParseUnit for bare numbers. Failed parses, a missing
        /// context and other property types fall through to the base TypeConverter, which throws
        /// NotSupportedException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                if (context?.PropertyDescriptor?.PropertyType == typeof(long))
                {
                    if (Time.TryParse((string)value, TimeSpanFormatSettings.TypeConverterSettings.DefaultParseUnit, out long ticks))
                    {
                        return ticks;
                    }
                }
                else if (context?.PropertyDescriptor?.PropertyType == typeof(TimeSpan))
                {
                    if (Time.TryParse((string)value, TimeSpanFormatSettings.TypeConverterSettings.DefaultParseUnit, out TimeSpan timeSpan))
                    {
                        return timeSpan;
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Accepts double, which is truncated, long and TimeSpan as ticks. Any other value formats
        /// as zero ticks, which prints as zero seconds.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                long ticks = 0;

                if (value is double)
                {
                    ticks = (long)(double)value;
                }
                if (value is long)
                {
                    ticks = (long)value;
                }
                if (value is TimeSpan)
                {
                    ticks = ((TimeSpan)value).Ticks;
                }

                return Time.ToString(ticks, TimeSpanFormatSettings.TypeConverterSettings, TimeSpanFormatSettings.DefaultUnitFormatSettings);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
