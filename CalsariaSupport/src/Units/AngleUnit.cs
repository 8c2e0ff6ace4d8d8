/*
 * Defines the angle units, each tagged with an attribute giving a display symbol, a regular
 * expression for recognising the unit in text, a key name, a linear or non-linear type and two
 * numbers. For linear units the first number is how many of that unit make one radian and the
 * second is one unit in radians. For example, milliradian gives 1000 and 0.001, and degree gives
 * 57.2957… and 0.0174532….
 */
#region Imports


#endregion

namespace Calsaria.Support.Units
{
    /// <summary>
    /// Available angle units
    /// For the units type the attribute AngleUnitAttribute
    /// needs to be set.
    /// </summary>
    public enum AngleUnit
    {
        /// <summary>
        /// Angle unit radian.
        /// </summary>
        [AngleUnitAttribute("rad", @"[+-]?(\d|[.])+\s*[[]?(?<!u|µ|micro|m|milli|g)(\s*(radian|rad))[]]?", "Angle_Radian", AngleUnitType.Linear, 1, 1)]
        Radian = 0,

        /// <summary>
        /// Angle unit milliradian ( 0.001rad ).
        /// </summary>
        [AngleUnitAttribute("mRad", @"[+-]?(\d|[.])+\s*[[]?(milli|m)\s*(radian|rad)[]]?", "Angle_MilliRadian", AngleUnitType.Linear, 1000, 0.001)]
        MilliRadian = 1,

        /// <summary>
        /// Angle unit microradian ( 0.001µRad ).
        /// </summary>
        [AngleUnitAttribute("μRad", @"[+-]?(\d|[.])+\s*[[]?(micro|u|µ)\s*(radian|rad)[]]?", "Angle_MicroRadian", AngleUnitType.Linear, 1000000, 0.000001)]
        MicroRadian = 2,

        /// <summary>
        /// Angle unit degrees
        /// </summary>
        [AngleUnitAttribute("deg", @"(\d|[.]|\s)*[[]?^((?!\d°(\d'(\d[""])?)?).)*(degree|deg)[]]?", "Angle_Degree", AngleUnitType.Linear, 57.2957795130823209, 0.017453292519943295)]
        Degree = 3,

        /// <summary>
        /// The pattern matches one to three degree (°), minute (') and second (") parts, and the
        /// lookbehind stops a trailing gon or gradian from matching. The numbers are not
        /// reciprocals: degrees per radian is paired with one arcsecond in radians.
        /// </summary>
        [AngleUnitAttribute("d°m′s″", @"[+-]?((\d|\d[.])+\s*°\s*|\d+\s*[']\s*|(\d|\d[.])+\s*[""]\s*){1,3}[[]?(?<!gon|gradian)(degree|deg|)[]]?$", "Angle_DegreeMinutesSeconds", AngleUnitType.Linear, 57.2957795130823209, 4.84813681109536e-06)]
        Degree_dms = 4,

        /// <summary>
        /// With a null pattern, this unit has no text form to recognise. 206264.8 × 4.848e-6 ≈ 1.
        /// </summary>
        [AngleUnitAttribute("arcsec", null, "Angle_DegreeSeconds", AngleUnitType.Linear, 206264.80624709636, 4.84813681109536e-06)]
        Degree_seconds = 5,

        /// <summary>
        /// Rise-over-run unit with 1000 millimetres per metre. Its radian factor is NaN, as for
        /// every non-linear unit here.
        /// </summary>
        [AngleUnitAttribute("mm/m", @"(\d|[.]|\s)*[[]?(mm[/\\]?m?|milli[ ]?(?:meter|metre))[]]?", "Angle_MilliMeterPerMeter", AngleUnitType.NonLinear, 1000, double.NaN)]
        MilliMeterPerMeter = 6,

        [AngleUnitAttribute("μm/m", @"(\d|[.]|\s)*[[]?([uµ]m[/\\]?m?|(µ|micro)[ ]?(?:meter|metre))[]]?", "Angle_MicroMeterPerMeter", AngleUnitType.NonLinear, 1000000, double.NaN)]
        MicroMeterPerMeter = 7,

        /// <summary>
        /// The first number, 10, is the run length in inches.
        /// </summary>
        [AngleUnitAttribute(@"""/10""", @"(\d|[.]|\s)*[[]?(([""]|inch|in)\s?[/\\]?\s?(10|ten)\s?([""]|inch|in))[]]?", "Angle_InchPerTenInch", AngleUnitType.NonLinear, 10, double.NaN)]
        InchPerTenInch = 8,

        /// <summary>
        /// Same form as the previous unit, with a 12-inch run.
        /// </summary>
        [AngleUnitAttribute(@"""/12""", @"(\d|[.]|\s)*[[]?(([""]|inch|in)\s?[/\\]?\s?(12|twelve)\s?([""]|inch|in))[]]?", "Angle_InchPerTwelveInch", AngleUnitType.NonLinear, 12, double.NaN)]
        InchPerTwelveInch = 9,

        /// <summary>
        /// Unlike the radian patterns, this one allows no leading sign.
        /// </summary>
        [AngleUnitAttribute("‰", @"(\d|[.])+\s*[[]?(promille|‰)[]]?", "Angle_Promille", AngleUnitType.NonLinear, 1000, double.NaN)]
        Promille = 10,

        /// <summary>
        /// Artillery Promille
        /// </summary>
        [AngleUnitAttribute("mil", @"(\d|[.])+\s*[[]?(A *promille|(angular *)?mil\b|A *‰)[]]?", "Angle_ArtilleryPromille", AngleUnitType.Linear, 1018.5916357881301, 0.0009817477042468104)]
        ArtilleryPromille = 11,

        /// <summary>
        /// Angle unit gradian
        /// </summary>
        [AngleUnitAttribute("gon", @"(\d|[.]|\s)*[[]?^((?!\d°(\d'(\d[""])?)?).)*(gradian|gon)[]]?", "Angle_Gradian", AngleUnitType.Linear, 63.661977236758138, 0.015707963267948967)]
        Gradian = 12
    };
    
    /// <summary>
    /// Angle unit type
    /// </summary>
    public enum AngleUnitType
    {
        /// <summary>
        /// Units with a constant radian factor.
        /// </summary>
        Linear = 0,

        /// <summary>
        /// Every unit of this type shown here has NaN as its radian factor.
        /// </summary>
        NonLinear = 1
    }
}
