/*
 * Holds one angle as a radian value, together with a display unit, a step size and a sign flag,
 * and converts it to and from text in that unit. Parsing first asks the unit extension to find a
 * unit in the string and falls back to a preferred unit if none is found. It then reads either a
 * plain number or a degrees-minutes-seconds form and converts the result to radians. Every
 * ToString overload ends in one static formatter, which rounds to the format settings and step
 * size, or prints placeholder characters for NaN and out-of-range values. Stepping and addition
 * work in radians for linear units, and in display units or tangents for the others.
 */
using System;
using System.ComponentModel;

namespace Calsaria.Support.Units {
	public class Angle : Unit {
		#region ### ATTRIBUTES ###

		/// <summary>
		/// The angle in radians. Every unit conversion starts or ends here, and Value reads and
		/// writes it directly.
		/// </summary>
		double _angleValueRadian;
		AngleUnit _angleUnit;
		/// <summary>
		/// Multiplier on the smallest displayed increment when stepping, and the grid that
		/// displayed values snap to.
		/// </summary>
		int _stepSize;
		/// <summary>
		/// When true, values that are not negative get a leading '+'. Otherwise a space takes that
		/// position.
		/// </summary>
		bool _alwaysShowSign = true;

		#endregion

		#region ### PROPERTIES ###

		public AngleUnit AngleUnit {
			get {
				return _angleUnit;
			}
			set {
				_angleUnit = value;
			}
		}

		public int StepSize {
			get {
				return _stepSize;
			}
			set {
				_stepSize = value;
			}
		}

		public bool AlwaysShowSign {
			get {
				return _alwaysShowSign;
			}
			set {
				_alwaysShowSign = value;
			}
		}

		#endregion

		#region ### CONSTRUCTORS ###

		/// <summary>
		/// value is taken as radians. angleUnit only chooses how it is shown, and the format
		/// settings are that unit's defaults.
		/// </summary>
		public Angle(double value, AngleUnit angleUnit) {
			this.Value = value;
			AngleUnit = angleUnit;
			StepSize = 1;
			UnitFormatSettings = AngleUnit.GetDefaultFormatSettings();
		}

		public Angle(string valueString) {
			// The out arguments write straight into the fields, so a successful parse sets both
			// the detected unit and the radian value. If the text names no unit, Radian is
			// assumed.
			if (TryParse(valueString, AngleUnit.Radian, out _angleUnit, out _angleValueRadian)) {
				StepSize = 1;
				UnitFormatSettings = AngleUnit.GetDefaultFormatSettings();
			} else {
				throw new UnitParseException("Error while parsing value string: " + valueString);
			}
		}

		/// <summary>
		/// Unit, step size, digits and sign flag all come from the preset. value is taken as
		/// radians.
		/// </summary>
		public Angle(double value, AnglePreset preset) {
			this.Value = value;
			preset.SetupAngleFormatter(this);
		}

		#endregion

		#region ### EXTRA CONSTRUTOR STYLES ###

		public static Angle FromRadian(double radianValue) {
			return new Angle(radianValue, AngleUnit.Radian);
		}

		/// <summary>
		/// ConvertFrom turns the degree figure into radians, so FromDegrees(180) stores about π and
		/// displays it in degrees.
		/// </summary>
		public static Angle  FromDegrees(double degreesValue) {
			return new Angle(AngleUnit.Degree.ConvertFrom(degreesValue), AngleUnit.Degree);
		}

		public static Angle  FromMillimeterPerMeter(double mmValue) {
			return new Angle(AngleUnit.MilliMeterPerMeter.ConvertFrom(mmValue), AngleUnit.MilliMeterPerMeter);
		}

		public static Angle  FromMicroMeterPerMeter(double umValue) {
			return new Angle(AngleUnit.MicroMeterPerMeter.ConvertFrom(umValue), AngleUnit.MicroMeterPerMeter);
		}

		#endregion

		#region ### TOSTRING & FRIENDS ###

		/// <summary>
		/// Snaps to a multiple of stepSize and rounds to TrailingDigits, capped at 15 because
		/// Math.Round accepts no more. For example, 12.37 with step 5 and one trailing digit gives
		/// 12.37/5 = 2.474, rounded to 2.5, times 5 = 12.5. A step below 1 is treated as 1.
		/// </summary>
		private static double Round(double roundMe, UnitFormatSettings formatSettings, int stepSize) {
			if (stepSize < 1) stepSize = 1;
			return Math.Round(roundMe / stepSize, Math.Min(15, formatSettings.TrailingDigits)) * stepSize;
		}

		private static string ValueToString(double value, UnitFormatSettings unitFormatSettings, int stepSize, bool forceExactValue) {
			// Exact mode skips rounding and the format settings and prints the raw double.
			if (forceExactValue) {
				return value.ToString();
			} else {
				value = Round(value, unitFormatSettings, stepSize);
				return unitFormatSettings.ToNumberString(value);
			}
		}

		public override string ToString() {
			return ToString(_angleValueRadian, _angleUnit, _unitFormatSettings, false, _stepSize, _alwaysShowSign, true);
		}

		public string ToString(bool appendPostfix) {
			return ToString(_angleValueRadian, _angleUnit, _unitFormatSettings, false, _stepSize, _alwaysShowSign, appendPostfix);
		}

		/// <summary>
		/// Formats any radian value with this instance's unit, settings, step and sign flag.
		/// </summary>
		public string ToString(double value, bool appendPostfix) {
			return ToString(value, _angleUnit, _unitFormatSettings, false, _stepSize, _alwaysShowSign, appendPostfix);
		}

		/// <summary>
		/// Passes no settings, so the unit's defaults apply, with step 1 and no '+' sign.
		/// </summary>
		public static string ToString(double value, AngleUnit displayUnit) {
			return ToString(value, displayUnit, null, false, 1, false, true);
		}

		public static string ToString(double value, AnglePreset preset, bool appendPostfix) {
			return ToString(value, preset.AngleUnit, new UnitFormatSettings(preset.LeadingDigits, preset.TrailingDigits), false, preset.StepSize, preset.AlwaysShowSign, appendPostfix);
		}

		public static string ToString(double value, AnglePreset preset, bool forceExact, bool appendPostfix) {
			return ToString(value, preset.AngleUnit, new UnitFormatSettings(preset.LeadingDigits, preset.TrailingDigits), forceExact, preset.StepSize, preset.AlwaysShowSign, appendPostfix);
		}

		/// <summary>
		/// Shared formatter behind every overload. value is in radians and is converted to
		/// displayUnit here. Null formatSettings fall back to the unit's defaults.
		/// </summary>
		public static string ToString(double value, AngleUnit displayUnit, UnitFormatSettings? formatSettings, bool forceExactValue, int stepSize, bool alwaysShowSign, bool appendPostfix) {
			var stringBuilder = new System.Text.StringBuilder();
			var frmt = formatSettings.HasValue ? formatSettings.Value : displayUnit.GetDefaultFormatSettings();

			// NaN, and anything beyond one full turn (±2π rad), is printed as a placeholder shaped
			// like a number, filled with a marker character for each case, after a blank sign
			// slot.
			if (double.IsNaN(value)) {
				stringBuilder.Append(' ');
				stringBuilder.Append(PrintNoNumber(displayUnit, frmt, '◊'));
			} else if (value > 2 * Math.PI) {
				stringBuilder.Append(' ');
				stringBuilder.Append(PrintNoNumber(displayUnit, frmt, '˄'));
			} else if (value < -2 * Math.PI) {
				stringBuilder.Append(' '); // NO SIGN FOR INVALID NUMBERS
				stringBuilder.Append(PrintNoNumber(displayUnit, frmt, '˅'));
			} else {
				// The sign is written separately and only the magnitude is formatted, so rounding
				// and the DMS split only see values that are not negative.
				stringBuilder.Append(Math.Sign(value) < 0 ? '-' : alwaysShowSign ? '+' : ' ');
				value = Math.Abs(value);
				switch (displayUnit) {
					case AngleUnit.Radian:
					case AngleUnit.MilliRadian:
					case AngleUnit.MicroRadian:

					case AngleUnit.Degree:
					case AngleUnit.Degree_seconds:

					case AngleUnit.MilliMeterPerMeter:
					case AngleUnit.MicroMeterPerMeter:
					case AngleUnit.InchPerTenInch:
					case AngleUnit.InchPerTwelveInch:

					case AngleUnit.Promille:
					case AngleUnit.ArtilleryPromille:
					case AngleUnit.Gradian:
						// Each unit here prints as one number. Only degrees and seconds get a
						// symbol right after the digits, before the general postfix added at the
						// end.
						stringBuilder.Append(ValueToString(displayUnit.ConvertTo(value), frmt, stepSize, forceExactValue));
						if (appendPostfix) {
							switch (displayUnit) {
								case AngleUnit.Degree:
									stringBuilder.Append('°');
									break;
								case AngleUnit.Degree_seconds:
									stringBuilder.Append("\"");
									break;
							}
						}
						break;
					case AngleUnit.Degree_dms:
						// Converts to total arc seconds, rounded to the trailing digits (or to
						// whole seconds in exact mode), then splits them. For example, 10.2625°
						// gives 36945 s, which prints as 10°15'45".
						var angleUnitDMS = new DMS(Math.Round(displayUnit.ConvertTo(value) * 60 * 60, forceExactValue ? 0 : Math.Min(15, frmt.TrailingDigits)));
						stringBuilder.Append(frmt.ToLeadingNumbersString(angleUnitDMS.Degrees));
						stringBuilder.Append("°");
						stringBuilder.Append(angleUnitDMS.Minutes.ToString("00"));
						stringBuilder.Append("'");
						if (!forceExactValue) {
							int intSeconds = angleUnitDMS.Seconds;
							// Integer division truncates the seconds down to a multiple of the
							// step: 47 with step 5 gives 45.
							intSeconds = (intSeconds / stepSize) * stepSize;
							stringBuilder.Append(frmt.ToLeadingNumbersString(intSeconds));
							if (frmt.TrailingDigits > 0) {
								stringBuilder.Append('.');
								// The fractional digits come from SecondsExact, which is the
								// seconds before stepping plus the sub-second remainder.
								stringBuilder.Append(frmt.ToTrailingNumbersString(angleUnitDMS.SecondsExact));
							}
						} else {
							// Exact mode pads the seconds to two digits by hand and shows no
							// fraction, because rounding to 0 digits left none.
							if (angleUnitDMS.Seconds < 10) stringBuilder.Append('0');
							stringBuilder.Append(angleUnitDMS.Seconds.ToString());
						}
						stringBuilder.Append("\"");
						break;
				}
			}

			// The postfix is added in every branch, including the placeholders.
			if (appendPostfix) {
				stringBuilder.Append(" ");
				stringBuilder.Append(displayUnit.GetPostfix());
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Builds a placeholder as wide as a real value. For DMS it repeats the degree, minute,
		/// second and fraction layout. For other units it replaces every '0' in the unit's format
		/// string with the fill character.
		/// </summary>
		static string PrintNoNumber(AngleUnit displayUnit, UnitFormatSettings? formatSettings, char fillCharacter) {
			var stringBuilder = new System.Text.StringBuilder();
			var frmt = formatSettings.HasValue ? formatSettings.Value : displayUnit.GetDefaultFormatSettings();

			if (displayUnit == AngleUnit.Degree_dms) {
				for (int i = 0; i < frmt.LeadingDigits; i++) { stringBuilder.Append(fillCharacter); }
				stringBuilder.Append('°');
				stringBuilder.Append(fillCharacter);
				stringBuilder.Append(fillCharacter);
				stringBuilder.Append('\'');
				stringBuilder.Append(fillCharacter);
				stringBuilder.Append(fillCharacter);

				if (frmt.TrailingDigits > 0) {
					stringBuilder.Append('.');
					for (int i = 0; i < frmt.TrailingDigits; i++) { stringBuilder.Append(fillCharacter); }
				}
				stringBuilder.Append('"');
			} else {
				stringBuilder.Append(frmt.GetFormat().Replace('0', fillCharacter));
			}
			return stringBuilder.ToString();
		}

		#endregion

		#region ### PARSE ###

		/// <summary>
		/// Uses the current unit as the fallback and replaces only the value. On failure nothing
		/// changes. Unlike TryParse(string), a unit found in the text is not stored.
		/// </summary>
		public bool TryParseFrom(string valueString) {
			double parsedRadian;
			if (!TryParse(valueString, _angleUnit, out parsedRadian)) {
				return false;
			}
			_angleValueRadian = parsedRadian;
			return true;
		}

		/// <summary>
		/// Takes the first signed integer or decimal in the string and ignores any unit text around
		/// it.
		/// </summary>
		static System.Text.RegularExpressions.Regex _numberMatcher = new System.Text.RegularExpressions.Regex(@"[+-]?\s*\d+([.,]\d+)?", System.Text.RegularExpressions.RegexOptions.Compiled);
		static bool ParseNumberFromString(string valueString, out double value) {
			// Commas become dots so that a comma decimal parses under the invariant culture.
			valueString = valueString.Replace(',', '.');
			return double.TryParse(_numberMatcher.Match(valueString).Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out value);
		}

		/// <summary>
		/// Optional sign, then optional degree, minute and second parts marked by °, ' and ".
		/// Groups 3, 5 and 7 hold their numbers.
		/// </summary>
		static System.Text.RegularExpressions.Regex _dmsMatcher = new System.Text.RegularExpressions.Regex(@"\s*([+-]?)(([\d.]+)°)?\s*(([\d.]+)')?\s*(([\d.]+)[""])?", System.Text.RegularExpressions.RegexOptions.Compiled);
		static bool ParseNumberFromDmsString(string valueString, out double value) {
			valueString = valueString.Replace(',', '.');
			var match = _dmsMatcher.Match(valueString);

			value = double.NaN;
			// A plain number is taken as decimal degrees as it stands.
			if (double.TryParse(valueString, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out value)) {
				return true;
			} else {
				value = double.NaN;
				double tmpValue;
				// Each part that is present adds its share. NaN means nothing has been found yet,
				// so an input with no part fails. For example, 1°30'36" gives 1 + 0.5 + 0.01 =
				// 1.51.
				if (double.TryParse(match.Groups[3].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out tmpValue)) {
					if (double.IsNaN(value)) value = 0;
					value += tmpValue;
				}
				if (double.TryParse(match.Groups[5].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out tmpValue)) {
					if (double.IsNaN(value)) value = 0;
					value += tmpValue / 60.0;
				}
				if (double.TryParse(match.Groups[7].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out tmpValue)) {
					if (double.IsNaN(value)) value = 0;
					value += tmpValue / 60.0 / 60.0;
				}

				// The sign is applied once to the summed parts, so -1°30' is -1.5 and not -0.5.
				if (match.Groups[0].Value.Contains("-")) {
					value *= -1;
				}
			}

			return !double.IsNaN(value);
		}

		/// <summary>
		/// Returns radians. With no unit in the text the number is read as radians. Throws
		/// UnitParseException when parsing fails.
		/// </summary>
		public static double Parse(string valueString) {
			AngleUnit unit;
			double parsedValue;
			if (TryParse(valueString, AngleUnit.Radian, out unit, out parsedValue)) {
				return parsedValue;
			} else {
				throw new UnitParseException("Error while parsing value string:" + valueString);
			}
		}

		public static bool TryParse(string valueString, AngleUnit preferredAngleUnit, out double parsedValue) {
			AngleUnit unit = preferredAngleUnit;
			return TryParse(valueString, preferredAngleUnit, out unit, out parsedValue);
		}

		/// <summary>
		/// A unit named in the string takes precedence over preferredAngleUnit, and parsedAngleUnit
		/// reports which one was used. On success parsedValue is in radians.
		/// </summary>
		public static bool TryParse(string valueString, AngleUnit preferredAngleUnit, out AngleUnit parsedAngleUnit, out double parsedValue) {
			parsedValue = double.NaN;
			parsedAngleUnit = preferredAngleUnit;

			try {
				parsedAngleUnit = AngleUnitExtensionMethods.Parse(valueString);
			} catch (UnitParseException) { /* silently ignored */ }

			switch (parsedAngleUnit) {
				case AngleUnit.Degree_dms:
				case AngleUnit.Degree_seconds:
					if (ParseNumberFromDmsString(valueString, out parsedValue)) {
						// DMS and seconds text is read as decimal degrees, so both convert to
						// radians through Degree.
						parsedValue = AngleUnit.Degree.ConvertFrom(parsedValue);
						return true;
					} else {
						return false;
					}
				default: {
						if (ParseNumberFromString(valueString, out parsedValue)) {
							// The number is in the detected unit and is converted here to radians.
							parsedValue = parsedAngleUnit.ConvertFrom(parsedValue);
							return true;
						} else {
							return false;
						}
					}
			}
		}

		#endregion

		#region ### MATH & STEPPING ###

		public override Unit AddStep() {
			return AddStep(1);
		}

		/// <summary>
		/// Linear units step in radians by the unit's base step divided by 10^TrailingDigits. Other
		/// units step in display units and convert back, so each step is the same size on screen.
		/// With three trailing digits and step 1, the displayed value moves by 0.001. This instance
		/// is changed and then returned.
		/// </summary>
		public Unit AddStep(int numberOfSteps) {
			if (AngleUnit.IsLinear()) {
				Value += AngleUnit.GetBaseStep() / Math.Pow(10, UnitFormatSettings.TrailingDigits) * StepSize * numberOfSteps;
			} else {
				var baseStep = Math.Pow(10, -UnitFormatSettings.TrailingDigits);
				var displayValue = AngleUnit.ConvertTo(Value);
				Value = AngleUnit.ConvertFrom(displayValue + (baseStep * StepSize * numberOfSteps));
			}

			return this;
		}

		public override Unit SubtractStep() {
			return SubtractStep(1);
		}

		/// <summary>
		/// Same as AddStep(int) with the sign reversed.
		/// </summary>
		public Unit SubtractStep(int numberOfSteps) {
			if (AngleUnit.IsLinear()) {
				Value -= AngleUnit.GetBaseStep() / Math.Pow(10, UnitFormatSettings.TrailingDigits) * StepSize * numberOfSteps;
			} else {
				var baseStep = Math.Pow(10, -UnitFormatSettings.TrailingDigits);
				var displayValue = AngleUnit.ConvertTo(Value);
				Value = AngleUnit.ConvertFrom(displayValue - (baseStep * StepSize * numberOfSteps));
			}

			return this;
		}

		/// <summary>
		/// Linear units add the radian values; other units combine them through AddNonLinear. The
		/// unit of that is not consulted.
		/// </summary>
		public void Add(Angle that) {
			if (AngleUnit.IsLinear()) {
				_angleValueRadian += that._angleValueRadian;
			} else {
				_angleValueRadian = AddNonLinear(_angleValueRadian, that._angleValueRadian);
			}
		}

		public void Subtract(Angle that) {
			if (AngleUnit.IsLinear()) {
				_angleValueRadian -= that._angleValueRadian;
			} else {
				_angleValueRadian = SubtractNonLinear(_angleValueRadian, that._angleValueRadian);
			}
		}

		/// <summary>
		/// Adds the tangents of the two angles and converts back, so the result lies between -π/2
		/// and π/2. For example, tan 0.1 + tan 0.2 ≈ 0.1003 + 0.2027 = 0.3030, and atan of that ≈
		/// 0.2942.
		/// </summary>
		public static double AddNonLinear(double valueA, double valueB) {
			return Math.Atan(Math.Tan(valueA) + Math.Tan(valueB));
		}

		public static double SubtractNonLinear(double valueA, double valueB) {
			return Math.Atan(Math.Tan(valueA) - Math.Tan(valueB));
		}

		#endregion

		#region ### OPERATORS ###

		public static explicit operator Angle(string s) {
			return new Angle(s);
		}

		/// <summary>
		/// d is stored as radians; Degree only sets the display unit.
		/// </summary>
		public static explicit operator Angle(double d) {
			return new Angle(d, AngleUnit.Degree);
		}

		/// <summary>
		/// Gives the raw radian value.
		/// </summary>
		public static explicit operator double(Angle angle) {
			return angle._angleValueRadian;
		}

		/// <summary>
		/// The result keeps the left operand's unit and format settings.
		/// </summary>
		public static Angle operator +(Angle a, Angle b) {
			return new Angle(a._angleValueRadian + b._angleValueRadian, a._angleUnit) { UnitFormatSettings = a.UnitFormatSettings };
		}

		/// <summary>
		/// The result keeps the left operand's unit. Its format settings are that unit's defaults,
		/// set by the constructor.
		/// </summary>
		public static Angle operator -(Angle a, Angle b) {
			return new Angle(a._angleValueRadian - b._angleValueRadian, a._angleUnit);
		}
		#endregion

		#region ### UNIT OVERRIDES ###

		/// <summary>
		/// Property grids edit this radian value as text through AngleUnitTypeConverter.
		/// </summary>
		[TypeConverter(typeof(AngleUnitTypeConverter))]
		override public double Value {
			get { return _angleValueRadian; }
			set { _angleValueRadian = value; }
		}

		override public Enum UnitType {
			get { return AngleUnit; }
			set { AngleUnit = (AngleUnit)value; }
		}

		/// <summary>
		/// On success both the detected unit and the value are taken over. On failure the instance
		/// is left as it was.
		/// </summary>
		override public bool TryParse(string s) {
			AngleUnit parsedUnit;
			double parsedRadian;
			if (!TryParse(s, _angleUnit, out parsedUnit, out parsedRadian)) {
				return false;
			}
			_angleUnit = parsedUnit;
			_angleValueRadian = parsedRadian;
			return true;
		}

		override public Array GetUnitValues() {
			return Enum.GetValues(typeof(AngleUnit));
		}

		/// <summary>
		/// Same as ToString() but unrounded, with whole seconds for DMS.
		/// </summary>
		override public string ToStringExact() {
			return ToString(_angleValueRadian, _angleUnit, _unitFormatSettings, true, _stepSize, _alwaysShowSign, true);
		}
		#endregion

		/// <summary>
		/// Splits a count of arc seconds that is not negative into degrees, minutes and seconds.
		/// The integer parts come from the floored total, and SecondsExact adds the fraction back.
		/// For example, 3723.4 gives 1°2'3" with SecondsExact 3.4.
		/// </summary>
		internal struct DMS {
			public readonly double TotalSecondsExact;
			public int Degrees { get { return TotalSeconds / 60 / 60; } }
			public int Minutes { get { return TotalMinutes % 60; } }
			public int Seconds { get { return TotalSeconds % 60; } }
			public double SecondsExact { get { return Seconds + Remainder; } }
			public double Remainder { get { return TotalSecondsExact - TotalSeconds; } }
			public int TotalMinutes { get { return TotalSeconds / 60; } }
			public int TotalSeconds { get { return (int)Math.Floor(TotalSecondsExact); } }

			public DMS(double seconds) {
				this.TotalSecondsExact = seconds;
			}
		}
	}
}
