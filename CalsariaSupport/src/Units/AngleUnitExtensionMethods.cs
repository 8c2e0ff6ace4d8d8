/*
 * Describes angle display units with an attribute and converts radians to and from those units.
 * Each AngleUnit value carries an AngleUnitAttribute, read through GetUnitAttribute, that holds
 * its postfix, recognising regex, name resource, linear or non-linear type, conversion factor and
 * base step. Every other method reads one of these values or picks a case per unit. Linear units
 * scale the angle, while the others scale its tangent. Parse goes the other way, finding the unit
 * that a piece of text refers to.
 */
using System;
using System.ComponentModel;

namespace Calsaria.Support.Units {
	#region ### AngleUnitAttribute ###

	/// <summary>
	/// The ConversionFactor multiplies radians for linear units and the tangent of the angle for
	/// the others; see ConvertTo.
	/// </summary>
	public class AngleUnitAttribute : UnitAttribute {
		public AngleUnitType AngleUnitType { get; private set; }
		public double ConversionFactor { get; private set; }
		public double BaseStep { get; private set; }

		public AngleUnitAttribute(string postFix, string regex, string humanFriendlyResourceName, AngleUnitType angleUnitType, double conversionFactor, double baseStep) 
			: base(postFix, regex, humanFriendlyResourceName) {
			AngleUnitType = angleUnitType;
			ConversionFactor = conversionFactor;
			BaseStep = baseStep;
		}
	}
	#endregion

	#region ### AngleUnitExtenstionsMethods ###

	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class AngleUnitExtensionMethods {
		public static AngleUnitAttribute GetAngleUnitAttribute(this AngleUnit angleUnit) {
			return (AngleUnitAttribute)angleUnit.GetUnitAttribute();
		}

		public static AngleUnitType GetAngleUnitType(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().AngleUnitType;
		}

		public static string GetPostfix(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().PostFix;
		}

		/// <summary>
		/// Tries units in Enum.GetValues order, which is ascending by underlying value, and returns
		/// the first whose regex matches anywhere in the text. Reordering the enum values can
		/// therefore change which unit wins when several regexes match. Text that no regex matches
		/// throws UnitParseException.
		/// </summary>
		public static AngleUnit Parse(string valueString) {
			foreach (var unit in Enum.GetValues(typeof(AngleUnit))) {
				if (((AngleUnit)unit).GetAngleUnitAttribute().Regex.Matches(valueString).Count > 0) {
					// When the degrees-minutes-seconds pattern matches but the text has neither a
					// degree sign nor an apostrophe, the value is read as plain arc seconds
					// instead.
					if ((AngleUnit)unit == AngleUnit.Degree_dms && !valueString.Contains("°") && !valueString.Contains("'")) {
						return AngleUnit.Degree_seconds;
					}
					return (AngleUnit)unit;
				}
			}

			throw new UnitParseException("Could not find a reference to a display unit in: " + valueString);
		}

		public static double GetConversionFactor(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().ConversionFactor;
		}

		public static double GetBaseStep(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().BaseStep;
		}

		public static bool IsLinear(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().AngleUnitType == AngleUnitType.Linear;
		}

		public static bool IsDecimalFormattedNumber(this AngleUnit angleUnit) {
			return angleUnit != AngleUnit.Degree_dms;
		}

		/// <summary>
		/// Returns the default format settings for each unit. A unit added to the enum without a
		/// case here throws UnitParseException.
		/// </summary>
		public static UnitFormatSettings GetDefaultFormatSettings(this AngleUnit angleUnit) {
			switch (angleUnit) {
				case AngleUnit.Radian: return new UnitFormatSettings(1, 3);
				case AngleUnit.Degree: return new UnitFormatSettings(1, 2);
				case AngleUnit.Degree_dms: return new UnitFormatSettings(2, 0);
				case AngleUnit.Gradian: return new UnitFormatSettings(1, 2);
				case AngleUnit.Degree_seconds: return new UnitFormatSettings(1, 0);
				case AngleUnit.InchPerTenInch: return new UnitFormatSettings(1, 3);
				case AngleUnit.InchPerTwelveInch: return new UnitFormatSettings(1, 3);
				case AngleUnit.MicroMeterPerMeter: return new UnitFormatSettings(1, 1);
				case AngleUnit.MicroRadian: return new UnitFormatSettings(1, 1);
				case AngleUnit.MilliMeterPerMeter: return new UnitFormatSettings(1, 3);
				case AngleUnit.Promille: return new UnitFormatSettings(1, 1);
				case AngleUnit.ArtilleryPromille: return new UnitFormatSettings(1, 1);
				case AngleUnit.MilliRadian: return new UnitFormatSettings(4, 1);
			}
			throw new UnitParseException("Default format settings for unit " + angleUnit.ToString() + " missing");
		}

		/// <summary>
		/// Linear units return valueInRad times the factor. For the others the factor scales the
		/// slope. With a factor of 1000, 0.001 rad gives tan(0.001) × 1000, which is about 1.000.
		/// </summary>
		public static double ConvertTo(this AngleUnit angleUnit, double valueInRad) {
			if (angleUnit.IsLinear()) {
				return valueInRad * angleUnit.GetConversionFactor();
			} else {
				return Math.Tan(valueInRad) * angleUnit.GetConversionFactor();
			}
		}

		/// <summary>
		/// Inverts ConvertTo. Atan2(value, factor) equals atan(value / factor) for a positive
		/// factor, so a slope of 1.000 with factor 1000 returns about 0.001 rad.
		/// </summary>
		public static double ConvertFrom(this AngleUnit displayUnit, double value) {
			if (displayUnit.IsLinear()) {
				return value / displayUnit.GetConversionFactor();
			} else {
				return Math.Atan2(value, displayUnit.GetConversionFactor());
			}
		}

		public static string GetHumanFriendlyName(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().HumanFriendlyName;
		}

		public static string GetHumanFriendlyNameNoPostFix(this AngleUnit angleUnit) {
			return angleUnit.GetAngleUnitAttribute().HumanFriendlyNameNoPostFix;
		}

		public static string ToString(this AngleUnit angleUnit) {
			return angleUnit.GetHumanFriendlyName();
		}

		public static string GetDescription(this AngleUnit angleUnit) {
			return angleUnit.GetHumanFriendlyName();
		}
	}
	#endregion
}
