/*
 * Defines the base for quantities made of a number, an enum unit and shared format settings, plus
 * the attribute that ties each unit enum field to a postfix, a parse regex and a resource key for
 * its display name. Subclasses supply the value, unit, stepping, parsing and exact text.
 * GetUnitAttribute reads the attribute back from an enum value by reflection.
 * DrawHumanFriendlyName paints the localized name with the postfix pinned to the right edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Calsaria.Support.Resources;

namespace Calsaria.Support.Units
{
    public abstract class Unit
    {
        /// <summary>
        /// The four format properties below all read and write this one field, so assigning
        /// UnitFormatSettings changes what LeadingDigits, TrailingDigits and AppendPostfix report.
        /// </summary>
        protected UnitFormatSettings _unitFormatSettings = new UnitFormatSettings(1, 2);

        public abstract double Value { get; set; }

        public abstract Enum UnitType { get; set; }

        public UnitFormatSettings UnitFormatSettings
        {
            get
            {
                return _unitFormatSettings;
            }

            set
            {
                _unitFormatSettings = value;
            }
        }

        public int LeadingDigits
        {
            get
            {
                return _unitFormatSettings.LeadingDigits;
            }

            set
            {
                _unitFormatSettings.LeadingDigits = value;
            }
        }

        public int TrailingDigits
        {
            get
            {
                return _unitFormatSettings.TrailingDigits;
            }

            set
            {
                _unitFormatSettings.TrailingDigits = value;
            }
        }

        public bool AppendPostfix
        {
            get
            {
                return _unitFormatSettings.ShowPostfix;
            }

            set
            {
                _unitFormatSettings.ShowPostfix = value;
            }
        }

        public abstract Unit AddStep();

        public abstract Unit SubtractStep();

        /// <summary>
        /// Reports success as a bool, so callers must check the result rather than catch an
        /// exception.
        /// </summary>
        public abstract bool TryParse(string s);

        public abstract Array GetUnitValues();

        public abstract string ToStringExact();
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class UnitAttribute : Attribute
    {
        /// <summary>
        /// Captures an optional sign, digits with either '.' or ',' as the decimal mark, and an
        /// optional exponent, then eats trailing spaces; for "-1,5e3 " the group captures "-1,5e3".
        /// Every part is optional, so it also matches an empty string.
        /// </summary>
        public const string RegexNumber = "([+-]?\\s*\\d*[.,]?\\d*(?:e[+-]?\\d*)?)\\s*";
        private string _humanFriendlyResourceName;

        public string PostFix { get; private set; }

        public Regex Regex { get; private set; }

        public string HumanFriendlyNameNoPostFix
        {
            get
            {
                try
                {
                    // An unknown key gives null and any exception is swallowed; both fall through
                    // to the placeholder text.
                    var result = HumanFriendlyUnitNames.ResourceManager.GetString(_humanFriendlyResourceName);
                    if (result != null)
                    {
                        return result;
                    }
                }
                catch
                {
                }
                return "missing human friendly resource name!";
            }
        }

        public string HumanFriendlyName
        {
            get
            {
                return HumanFriendlyNameNoPostFix + " " + PostFix;
            }
        }

        public UnitAttribute(string postFix, string regexString, string humanFriendlyResourceName)
        {
            _humanFriendlyResourceName = humanFriendlyResourceName;

            var regexOptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

            PostFix = postFix;
            // The class "[^\s\S]" matches no character, so a null pattern gives a regex that never
            // matches and MatchRegex returns an empty collection. IgnoreCase also lets an
            // upper-case 'E' exponent match.
            Regex = new Regex(regexString ?? "[^\\s\\S]", regexOptions);
        }

        public MatchCollection MatchRegex(string unitString)
        {
            return Regex.Matches(unitString);
        }

        public void DrawHumanFriendlyName(Graphics g, Rectangle bounds, Font font, Color foreColor, Color backColor)
        {
            var size = g.MeasureString(PostFix, font);
            // The strip is as wide as the measured postfix, sits flush with the right edge of
            // bounds and spans its full height.
            var postfixRectangle = new RectangleF(bounds.Right - size.Width, bounds.Y, size.Width, bounds.Height);

            using (var foreBrush = new SolidBrush(foreColor))
            using (var backBrush = new SolidBrush(backColor))
            {
                g.DrawString(HumanFriendlyNameNoPostFix, font, foreBrush, bounds);
                // Filling before drawing the postfix hides any part of the name that runs under
                // it.
                g.FillRectangle(backBrush, postfixRectangle);
                g.DrawString(PostFix, font, foreBrush, postfixRectangle);
            }
        }
    }

    public class UnitParseException : Exception
    {
        public UnitParseException()
            : base() { }

        public UnitParseException(string message)
            : base(message) { }
    }

    public class UnitAttributeException : System.Exception
    {
        public UnitAttributeException(string message)
            : base(message)
        {
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class UnitExtensionMethods
    {
        public static UnitAttribute GetUnitAttribute(this System.Enum unit)
        {
            // The field is looked up by the name ToString gives, so only values equal to a single
            // named member can be resolved; a member without UnitAttribute reaches the throw
            // below.
            if (Attribute.GetCustomAttribute(unit.GetType().GetField(unit.ToString()), typeof(UnitAttribute)) is UnitAttribute unitAttribute)
            {
                return unitAttribute;
            }

            throw new UnitAttributeException("Length unit is missing an attribute");
        }
    }
}
