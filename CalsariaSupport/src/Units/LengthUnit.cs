/*
 * Lists the length units, each tagged with a LengthUnitType flag set and a LengthUnitAttribute
 * holding a factor, a short symbol, an optional text pattern and a resource key. Factors read as
 * meters per unit: Meter carries 1.0 and Kilometer 1000.0, so every other factor is derived from
 * meter-based numbers. LengthUnitType gives the categories, which an entry can combine.
 */
#region Imports

using System;

#endregion

namespace Calsaria.Support.Units
{
    /// <summary>
    /// Available distance units
    /// </summary>
    public enum LengthUnit
    {
        /// <summary>
        /// Group 1 of each pattern captures the number: an optional sign, digits with a dot or
        /// comma as decimal mark, and an optional exponent. Then come spaces, an optional opening
        /// bracket, the short or long unit name, and an optional closing bracket.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1000.0, "km", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?k(?:ilo)?m(?:eter(?:s)?)?[]]?", "Length_Kilometer")]
        Kilometer,
        
        /// <summary>
        /// The lookbehind stops a bare m from matching the last letter of km, dm, cm, mm, um, μm or
        /// nm, and the lookahead keeps mm and mi out.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1.0, "m", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?<![kdcmuμn])m(?![mi])(?:eter(?:s)?)?[]]?", "Length_Meter")]
        Meter,

        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1/10.0, "dm", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?d(?:eci)?m(?:eter(?:s)?)?[]]?", "Length_Decimeter")]
        Decimeter,

        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1/100.0, "cm", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?c(?:enti)?m(?:eter(?:s)?)?[]]?", "Length_Centimeter")]
        Centimeter,
 
        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1/1000.0, "mm", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?m(?:illi)?m(?:eter(?:s)?)?[]]?", "Length_Millimeter")]
        Millimeter,
        
        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1 / 1000000.0, "μm", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:u|μ|µ)(?:icro)?m(?:eter(?:s)?)?[]]?", "Length_Micrometer")]
        Micrometer,

        /// <summary>
        /// The (?!i) keeps nmi, a nautical mile spelling, from matching here.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Metric), LengthUnitAttribute(1 / 1000000000.0, "nm", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?n(?:ano)?m(?!i)(?:eter(?:s)?)?[]]?", "Length_Nanometer")]
        NanoMeter,

        /// <summary>
        /// 0.254 / 10000.0 = 0.0000254 m, one thousandth of an inch; a null pattern means this unit
        /// has no text form to match.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial | LengthUnitType.Obsolete), LengthUnitAttribute(0.254 / 10000.0, "mil", null, "Length_Thou")]
        Thou,

        /// <summary>
        /// 0.127 / 60.0 ≈ 0.0021167 m, the same as 0.0254 / 12, a twelfth of an inch.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial | LengthUnitType.Obsolete), LengthUnitAttribute(0.127 / 60.0, "line", null, "")]
        Line,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(0.0254, "in", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?in(?:ch(?:es)?)?[]]?", "Length_Inch")]
        Inch,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(0.0254 / 1000000.0, "μin", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:u|μ|µ)(?:icro)?in(?:ch(?:es)?)?[]]?", "Length_Micro_Inch")]
        MicroInch,

        /// <summary>
        /// 12 * 0.0254 = 0.3048 m, and Yard, Miles, League and Fathom build on it: 0.9144,
        /// 1609.344, 4828.032 and 1.8288 m.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(12 * 0.0254, "ft", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:ft|foot|feet)[]]?", "Length_Foot")]
        Feet,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(3.0 * 12 * 0.0254, "yd", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:yd|yard[s]?)[]]?", "Length_Yard")]
        Yard,

        /// <summary>
        /// The \b after mi or mile(s) rejects longer words such as min or mil.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(1760 * 3.0 * 12 * 0.0254, "mi", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:mi(?:le[s]?)?\b)[]]?", "Length_Mile")]
        Miles,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial | LengthUnitType.Obsolete), LengthUnitAttribute(3.0 * 1760 * 3.0 * 12 * 0.0254, "league", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:league[s]?)[]]?", "Length_League")]
        League,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial | LengthUnitType.Obsolete), LengthUnitAttribute(2 * 3.0 * 12 * 0.0254, "fathom", null, "")]
        Fathom,

        /// <summary>
        /// Nautical mile
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(1852, "Nmi", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:n(aut(ical)?)?\s*mi(les?)?)[]]?", "Length_NauticalMile")]
        NauticalMile,

        /// <summary>
        /// Constants entries are fixed physical or astronomical lengths, here 6371 km as meters.
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(6371 * 1000.0, "ea", null, "")]
        EarthRadius,

        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(1.495978707e+11, "au", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:au|astronomic(?:al)?\s*unit[s]?)[]]?", "Length_AstronomicalUnit")]
        AstronomicalUnit,

        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(9.4607304725808e+15, "ly", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:ly|light\s*year[s]?)[]]?", "Length_Lightyear")]
        LightYear,

        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(30856776000000000, "pc", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:pc|parsec[s]?)[]]?", "Length_Parsec")]
        Parsec,

        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(1.30462448928e+26, "hl", null, "Length_HubbleLength")]
        HubbleLength,

        /// <summary>
        /// Planck length
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Constants), LengthUnitAttribute(1.61619997e-35, "ℓP", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:planck(?:\s*length[s]?)?)[]]?", "Length_PlanckLength")]
        PlanckLength,

        /// <summary>
        /// A chain is 66 feet = 20.1168 m; a link is a hundredth of it (0.201168 m) and a furlong
        /// ten chains (201.168 m).
        /// </summary>
        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(66 * 12 * 0.0254 / 100.0, "li", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:li|link[s]?)[]]?", "Length_Link")]
        Links,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(66 * 12 * 0.0254, "ch", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:ch|chain[s]?)[]]?", "Length_Chain")]
        Chain,

        [LengthUnitTypeAttribute(LengthUnitType.Imperial), LengthUnitAttribute(660 * 12 * 0.0254, "fur", @"([+-]?\s*\d*[.,]?\d*(?:e[+-]?\d*)?)\s*[[]?(?:fur|furlong[s]?)[]]?", "Length_Furlong")]
        Furlongs
    }

    /// <summary>
    /// Length unit type
    /// </summary>
    [Flags]
    internal enum LengthUnitType
    {
        /// <summary>
        /// Values are powers of two so they combine as flags, e.g. Imperial | Obsolete = 10.
        /// </summary>
        Metric = 1,

        Imperial = 2,

        Constants = 4,

        Obsolete = 8
    }
}
